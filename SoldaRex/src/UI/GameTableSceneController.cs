/*
 * Turns the messages queued on a game table object into calls to virtual handlers for a card-table
 * scene. A coroutine waits for the table to flag new messages, then takes them one at a time,
 * pausing after each until the table reports it is no longer invoking a message. Before a switch
 * on its type picks the handler, each message is checked for a body, a matching table id and an
 * unbroken message sequence. CurrentTable must be assigned before anything is drained, and it is
 * disposed when the scene is destroyed.
 */
using SoldaRex.GameTable;
using UnityEngine;

namespace SoldaRex.UI
{
    public class GameTableSceneController<T> : SceneController where T : GameTableBase, new()
    {
        #region Attribute
        /// <summary>
        /// Resumes the drain coroutine once a table exists and has new messages.
        /// </summary>
        private WaitUntil mWaitUntil;
        private WaitUntil mMessageInvokeUntil;
        private WaitForSeconds mWaitforSecond;
        #endregion

        #region Property
        /// <summary>
        /// Until this is non-null, the drain coroutine stays parked on its first wait.
        /// </summary>
        protected T CurrentTable { get; set; }
        #endregion

        #region Unity Method
        // Start is called before the first frame update
        protected virtual void Start()
        {
            mWaitUntil = new WaitUntil(() => CurrentTable != null && CurrentTable.HasNewMessage);
            // Counts as satisfied whenever CurrentTable is null, so this wait never blocks on a
            // missing table.
            mMessageInvokeUntil = new WaitUntil(() => CurrentTable != null ? !CurrentTable.IsMessageInvoking : true);
            // One-second pause used when the table hands back a null message.
            mWaitforSecond = new WaitForSeconds(1);
            StartCoroutine(InvokeMessage());
        }
        #endregion

        #region Private Method
        private System.Collections.IEnumerator InvokeMessage()
        {
            yield return mWaitUntil;

            if (CurrentTable != null)
            {
                // Cleared before draining, so the next pass waits for the table to raise it again.
                CurrentTable.HasNewMessage = false;
                while (CurrentTable.MessageCount > 0)
                {
                    var message = CurrentTable.DequeueMessage();
                    if (message != null)
                    {
                        PerformGameTableMessage(message);
                        // Holds the next message back until the table's IsMessageInvoking turns
                        // false, so one message finishes before the next is dispatched.
                        yield return mMessageInvokeUntil;
                    }
                    else
                    {
                        // A null dequeue pauses one second, then the loop retries while
                        // MessageCount is still above zero.
                        yield return mWaitforSecond;
                    }
                }
            }
            // Starting a new coroutine rather than looping makes each pass begin with a fresh wait
            // for HasNewMessage.
            StartCoroutine(InvokeMessage());
        }

        private void PerformGameTableMessage(GameTableMessage message)
        {
            // Gated so the message text is not built when logging is off.
            if (Debug.logger.logEnabled)
            {
                Debug.Log($"PerformGameTableMessage[{message.Type}] -> {message.ToString()}");
            }
            // A message with no body is ended straight away and reaches no handler.
            if (message.Body == null)
            {
                message.EndInvoked(true);
                return;
            }
            string tableId = string.Empty;
            if (message.Body.ContainsKey("id"))
            {
                tableId = message.Body["id"]?.ToString();
            }

            // Init messages skip the id checks because they are what sets the table up. Every
            // other message needs a non-blank id, an initialized table and the table's own id.
            if (message.Type != "Table.OnInitTable")
            {
                //id为空 || 游戏数据未初始化 || tableId不相同
                if (DataValidator.IsNullOrBlank(tableId) || !CurrentTable.IsInitialized || CurrentTable.Id != tableId)
                {
                    if (Debug.logger.logEnabled)
                    {
                        // The reason is picked in the same order as the checks above, so only the
                        // first failing condition is reported.
                        string msg = string.Empty;
                        if (DataValidator.IsNullOrBlank(tableId))
                        {
                            msg = "消息未指定TableId";
                        }
                        else if (!CurrentTable.IsInitialized)
                        {
                            msg = "游戏数据尚未初始化，请确认是否在 OnInitTable 方法中对 CurrentTable.IsInitialized 赋值";
                        }
                        else if (CurrentTable.Id != tableId)
                        {
                            msg = "TableId不匹配";
                        }
                        else
                        {
                            msg = "未知";
                        }
                        Debug.LogWarning($"已忽略游戏桌消息[{message.Type}]，原因：{msg}");
                    }
                    // Dropped messages are still ended, the same as handled ones.
                    message.EndInvoked(true);
                    return;
                }
            }
            // msgId is read with -1 as the fallback value.
            var msgId = DataConverter.ToInt(message.Get("msgId"), -1);
            // Apart from init and data-invalid messages, ids must follow on by one. With MessageId
            // 7, msgId 8 is accepted, while 9 or a repeated 7 is routed to OnDataInvalid with that
            // message, and MessageId stays 7.
            if (message.Type != "Table.OnInitTable" && message.Type != "Table.OnDataInvalid")
            {
                //消息序列不正确 需要重新初始化同步数据
                if (CurrentTable.MessageId + 1 != msgId)
                {
                    Debug.LogWarning("消息序列不正确，需要重新初始化同步！！");
                    OnDataInvalid(message);
                    return;
                }
            }
            // Accepted messages advance MessageId to their msgId, and an init message sets it
            // outright, starting the sequence checked above; data-invalid messages and msgId -1
            // leave it unchanged.
            if (message.Type != "Table.OnDataInvalid" && msgId != -1)
            {
                CurrentTable.MessageId = msgId;
            }
            // Type strings must match exactly; anything not listed falls to OnCustomEvents.
            switch (message.Type)
            {
                case "Table.OnInitTable"://初始化
                    OnInitTable(message);
                    break;
                case "Table.OnUpdateTable"://更新牌桌
                    OnUpdateTable(message);
                    break;
                case "Table.OnUpdatePlayers"://更新玩家
                    OnUpdatePlayers(message);
                    break;
                case "Table.OnUpdatePokers"://更新牌桌牌, 通常用于摸牌、出牌、竖牌
                    OnUpdatePokers(message);
                    break;
                case "Table.OnDataInvalid"://同步数据异常
                    OnDataInvalid(message);
                    break;
                case "Table.Action.Ready"://玩家准备
                    OnActionReady(message);
                    break;
                case "Table.Action.Chat"://聊天
                    OnActionChat(message);
                    break;
                case "Table.Action.PlayAction"://播放，游戏出牌、摸牌
                    OnActionPlayAction(message);
                    break;
                case "Table.Action.Bubble"://气泡
                    OnActionBubble(message);
                    break;
                case "Table.Action.Finished"://游戏单局胜利
                    OnActionFinished(message);
                    break;
                case "Table.Action.AutoPlay"://自动打牌
                    OnActionAutoPlay(message);
                    break;
                case "Table.Action.Dissolve"://游戏强制解散
                    OnActionDissolve(message);
                    break;
                case "Table.Action.Continue"://继续游戏
                    OnActionContinue(message);
                    break;
                case "Table.Action.AgentPlay"://代打
                    OnActionAgentPlay(message);
                    break;
                case "Table.Action.Cut"://割牌
                    OnActionCut(message);
                    break;
                case "Table.Action.Double"://加倍
                    OnActionDouble(message);
                    break;
                case "Table.Action.Grap"://抢庄
                    OnActionGrap(message);
                    break;
                case "Table.Action.Pokers"://摸牌
                    OnActionPokers(message);
                    break;
                case "Table.Action.Ratio"://倍率
                    OnActionRatio(message);
                    break;
                case "Table.Action.Restart"://重开
                    OnActionRestart(message);
                    break;
                case "Table.Action.Shown"://抢庄明牌
                    OnActionShown(message);
                    break;
                default:
                    OnCustomEvents(message);
                    break;
            }
        }
        #endregion

        #region Event Method
        /// <summary>
        /// 自定义游戏事件
        /// 继续源GameTableMessage对象
        /// </summary>
        protected virtual void OnCustomEvents(GameTableMessage message)
        {
            // Like every base handler here, this one only ends the message with EndInvoked(true);
            // an override that replaces the body takes over that call.
            message.EndInvoked(true);
        }

        /// <summary>
        /// 初始化游戏桌
        /// </summary>
        protected virtual void OnInitTable(GameTableMessage message)
        {
            // An override should set CurrentTable.IsInitialized here, since every non-init message
            // is dropped with a warning while it is false.
            message.EndInvoked(true);
        }

        /// <summary>
        /// 更新游戏桌
        /// </summary>
        protected virtual void OnUpdateTable(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 更新桌牌
        /// </summary>
        protected virtual void OnUpdatePokers(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 更新玩家
        /// </summary>
        protected virtual void OnUpdatePlayers(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 无效消息或数据需要重新同步，后序消息将被忽略
        /// 已被其他设备登录的情况会触发
        /// 网络重连后需要手动重新加入游戏桌
        /// </summary>
        protected virtual void OnDataInvalid(GameTableMessage message)
        {
            // Besides explicit data-invalid messages, this also receives any message whose msgId
            // breaks the sequence; MessageId has not been advanced when it runs.
            message.EndInvoked(true);
        }

        /// <summary>
        /// 玩家打开游戏准备
        /// </summary>
        protected virtual void OnActionReady(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 聊天
        /// </summary>
        protected virtual void OnActionChat(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 播放，游戏出牌、摸牌
        /// </summary>
        protected virtual void OnActionPlayAction(GameTableMessage message)
        {
            message.EndInvoked(true);
        }
        
        /// <summary>
        /// 气泡
        /// </summary>
        protected virtual void OnActionBubble(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 游戏单局胜利
        /// </summary>
        protected virtual void OnActionFinished(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 自动打牌
        /// </summary>
        protected virtual void OnActionAutoPlay(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 游戏强制解散
        /// </summary>
        protected virtual void OnActionDissolve(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 继续游戏
        /// </summary>
        protected virtual void OnActionContinue(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 代打
        /// </summary>
        protected virtual void OnActionAgentPlay(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 割牌
        /// </summary>
        protected virtual void OnActionCut(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 加倍
        /// </summary>
        protected virtual void OnActionDouble(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 抢庄
        /// </summary>
        protected virtual void OnActionGrap(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 摸牌
        /// </summary>
        protected virtual void OnActionPokers(GameTableMessage message)
        {
            message.EndInvoked(true);
        }
        
        /// <summary>
        /// 倍率
        /// </summary>
        protected virtual void OnActionRatio(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 重开
        /// </summary>
        protected virtual void OnActionRestart(GameTableMessage message)
        {
            message.EndInvoked(true);
        }

        /// <summary>
        /// 抢庄明牌
        /// </summary>
        protected virtual void OnActionShown(GameTableMessage message)
        {
            message.EndInvoked(true);
        }
        #endregion

        #region Override Method
        /// <summary>
        /// Disposes the table before the base teardown; the drain coroutine stops with the
        /// destroyed object.
        /// </summary>
        protected override void OnDestroy()
        {
            CurrentTable?.Dispose();
            mWaitUntil = null;
            mMessageInvokeUntil = null;
            // The base call unhooks the network events, releases images and then flags IsDestroy.
            base.OnDestroy();
        }
        #endregion
    }
}
