/*
 * Queues table messages that arrive on AppContext events and hands them out one at a time through
 * DequeueMessage, which a consumer polls. Each handed-out message must be ended with EndInvoked,
 * which acknowledges its msgId to the server and frees the slot for the next one. A watchdog
 * thread, started on the first dequeue, force-ends a message that runs for MessageInvokingTimeout
 * seconds. Handlers bound through BindEvent are remembered so that disconnect, reconnect and
 * dispose can unregister or re-register them all. SendAction drops commands other than enter and
 * init until EnterGame succeeds, and the generic subclass also blocks play commands outside the
 * Playing state.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using SoldaRex.NetworkClient;
using SoldaRex.Models;
using UnityEngine;

namespace SoldaRex.GameTable
{
	public abstract class GameTableBase : IDisposable
	{

		#region Fields & Properties & Events

		/// <summary>
		/// Every handler this table registered, grouped by event type; kept so that OnDisconnected,
		/// OnReconnected and Dispose can unregister or re-register them all with AppContext.
		/// </summary>
		private Dictionary<string, List<Action<JsonObject>>> mEventHandlers;
		/// <summary>
		/// Messages waiting in arrival order; filled by the event callbacks and drained one at a
		/// time by DequeueMessage.
		/// </summary>
		private Queue<GameTableMessage> mMessages;
		/// <summary>
		/// This lock guards the queue: enqueueing, DequeueMessage and ResetMessage.
		/// </summary>
		private object mLocker = new object();
		/// <summary>
		/// True from the moment DequeueMessage hands out a message until that message ends; while
		/// it is true, DequeueMessage returns null.
		/// </summary>
		private bool mMessageInvoking = false;
		/// <summary>
		/// Set at each dequeue; the watchdog measures the timeout from this time.
		/// </summary>
		private DateTime mBeginInvokeTime;
		/// <summary>
		/// The last message handed out; the watchdog ends it on timeout and OnEndInvokedMessage
		/// compares against it.
		/// </summary>
		private GameTableMessage mCurrentMessage;
		private Thread mWatchDog;
		/// <summary>
		/// A Thread can be started only once, so this flag makes DequeueMessage start the watchdog
		/// on the first hand-out only.
		/// </summary>
		private bool mIsDogRunning = false;
		private bool mIsDisposed = false;
		/// <summary>
		/// Set while disconnected so the watchdog does not time out the running message;
		/// ResetMessage clears it.
		/// </summary>
		private bool mIsPaused = false;

		/// <summary>
		/// 当前消息最新Id, 可用于离线数据恢复
		/// </summary>
		public int MessageId { get; internal set; } = -999;

		/// <summary>
		/// 桌子唯一标识
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// 牌桌类型
		/// </summary>
		public GameTableType Type { get; set; }

		/// <summary>
		/// 是否已获取游戏初始信息
		/// </summary>
		public bool IsInitialized { get; set; }

		/// <summary>
		/// 是否已结束
		/// </summary>
		public bool IsOver { get; set; }

		/// <summary>
		/// 是否已处于游戏桌中
		/// </summary>
		public bool IsEnter { get; protected set; }

		/// <summary>
		/// 消息队列内消息总数
		/// </summary>
		internal int MessageCount
		{
			get { return mMessages.Count; }
		}

		/// <summary>
		/// 是否收到新的消息
		/// </summary>
		internal bool HasNewMessage { get; set; }

		/// <summary>
		/// 是否正在执行消息
		/// </summary>
		internal bool IsMessageInvoking
		{
			get { return mMessageInvoking; }
		}

		/// <summary>
		/// 消息执行超时时长（秒）
		/// </summary>
		protected int MessageInvokingTimeout { get { return 10; } }

		#endregion

		#region Constructors


		protected GameTableBase()
		{
			mMessages = new Queue<GameTableMessage>();
			mEventHandlers = new Dictionary<string, List<Action<JsonObject>>>();
			// Runs before the watchdog exists and registers every default handler with AppContext
			// at once, so messages can be queued from construction on.
			BindDefaultEvents();
			mIsDisposed = false;
			mIsDogRunning = false;
			// The loop polls once a second, so a message handed out at 0 s is force-ended on the
			// first check at or past 10 s, somewhere between 10 and 11 s; the loop exits within a
			// second of mIsDisposed being set.
			mWatchDog = new Thread(() =>
			{
				while (!mIsDisposed) 
				{
					System.Threading.Thread.Sleep(1000);
					if (!mIsPaused && mMessageInvoking) 
					{
						if ((DateTime.Now - mBeginInvokeTime).TotalSeconds >= MessageInvokingTimeout)
						{
							Debug.LogWarning(string.Format("消息[{0}]处理超时，请确保是否调用了消息的 EndInvoked() 方法", mCurrentMessage != null ? mCurrentMessage.Type : "未知"));
							var message = mCurrentMessage;
							if (message != null) 
							{
								message.EndInvoked();
							}
							// This is set again in case EndInvoked found no subscriber because the
							// handler had already unsubscribed, unless the next message is already out.
							if (mCurrentMessage == message)
								mMessageInvoking = false;
						}
					}
				}
				UnityEngine.Debug.Log("GameTable WatchDog Stop !!!");
			});

			// Stays subscribed for the object's lifetime; Dispose removes it.
			SoldaRex.AppContext.AppFocusChanged += OnFocusChanged;
		}

		#endregion

		#region Connection ==================================================================


		/// <summary>
		/// 绑定一个指定类型处理方法
		/// </summary>
		/// <param name="type"></param>
		/// <param name="action"></param>
		protected void BindEvent(string type, Action<JsonObject> action)
		{
			// Handlers accumulate per type; passing the same action twice stores it twice and
			// passes it to RegisterEvent twice.
			List<Action<JsonObject>> handlers;
			if (mEventHandlers.TryGetValue(type, out handlers))
			{
				handlers.Add(action);
			}
			else 
			{
				handlers = new List<Action<JsonObject>>();
				handlers.Add(action);
				mEventHandlers.Add(type, handlers);
			}
			SoldaRex.AppContext.RegisterEvent(type, action);
		}

		/// <summary>
		/// 解除对指定类型的绑定
		/// </summary>
		/// <param name="type"></param>
		/// <param name="action"></param>
		protected void UnBindEvent(string type, Action<JsonObject> action)
		{
			// The handler is unregistered from AppContext first; List.Remove then drops only the
			// first matching local entry.
			SoldaRex.AppContext.UnRegisterEvent(type, action);
			List<Action<JsonObject>> handlers;
			if (mEventHandlers.TryGetValue(type, out handlers))
			{
				handlers.Remove(action);
			}
		}

		/// <summary>
		/// 绑定默认的几个消息处理
		/// </summary>
		internal void BindDefaultEvents()
		{
			//模式为OnXXX 的表示服务器TCP推送消息，Action. 开头的表示客户端主动请求
			BindEvent("Table.OnInitTable", OnInit);
			BindEvent("Table.OnUpdateTable", OnUpdated);
			BindEvent("Table.OnUpdatePlayers", OnPlayerUpdated);
			BindEvent("Table.OnUpdatePokers", OnPokersUpdated);
			BindEvent("Table.OnDataInvalid", OnDataInvalid);
			BindEvent("Table.Action.Ready", OnActionReady);
			BindEvent("Table.Action.Chat", OnActionChat);
			BindEvent("Table.Action.PlayAction", OnActionPlayAction);
			BindEvent("Table.Action.Bubble", OnActionBubble);
			BindEvent("Table.Action.Finished", OnActionFinished);
			BindEvent("Table.Action.AutoPlay", OnActionAutoPlay);
			BindEvent("Table.Action.Dissolve", OnActionDissolve);
			BindEvent("Table.Action.Continue", OnActionContinue);
			BindEvent("Table.Action.AgentPlay", OnActionAgentPlay);
			BindEvent("Table.Action.Cut", OnActionCut);
			BindEvent("Table.Action.Double", OnActionDouble);
			BindEvent("Table.Action.Grap", OnActionGrap);
			BindEvent("Table.Action.Pokers", OnActionPokers);
			BindEvent("Table.Action.Ratio", OnActionRatio);
			BindEvent("Table.Action.Restart", OnActionRestart);
			BindEvent("Table.Action.Shown", OnActionShown);
		}


		/// <summary>
		/// 服务器端游戏状态发生更新
		/// </summary>
		/// <param name="obj"></param>
		private void OnUpdated(JsonObject obj)
		{
			// Each wrapper below only queues the payload under the type string it was bound to;
			// the work happens when the message comes out of DequeueMessage.
			OnReceiveNewMessage("Table.OnUpdateTable", obj);
		}

		/// <summary>
		/// 服务器端牌数据发生更新
		/// </summary>
		/// <param name="obj"></param>
		private void OnPokersUpdated(JsonObject obj)
		{
			OnReceiveNewMessage("Table.OnUpdatePokers", obj);
		}

		/// <summary>
		/// 接收到角色信息发生更新
		/// </summary>
		/// <param name="obj"></param>
		private void OnPlayerUpdated(JsonObject obj)
		{
			OnReceiveNewMessage("Table.OnUpdatePlayers", obj);
		}

		/// <summary>
		/// 接收到游戏初始化指令
		/// </summary>
		/// <param name="obj"></param>
		private void OnInit(JsonObject obj)
		{
			OnReceiveNewMessage("Table.OnInitTable", obj);
		}

		/// <summary>
		/// 角色授权不正确
		/// </summary>
		/// <param name="obj"></param>
		private void OnDataInvalid(JsonObject obj)
		{
			OnReceiveNewMessage("Table.OnDataInvalid", obj);
		}

		/// <summary>
		/// 玩家发送了准备状态
		/// </summary>
		/// <param name="obj"></param>
		private void OnActionReady(JsonObject obj)
		{
			
			OnReceiveNewMessage("Table.Action.Ready", obj);
		}

		/// <summary>
		/// 玩家发送了聊天
		/// </summary>
		/// <param name="obj"></param>
		private void OnActionChat(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.Chat", obj);
		}

		private void OnActionPlayAction(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.PlayAction", obj);
		}

		/// <summary>
		/// 发起了表情(气泡)
		/// </summary>
		/// <param name="obj"></param>
		private void OnActionBubble(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.Bubble", obj);
		}

		/// <summary>
		/// 牌桌结束
		/// </summary>
		/// <param name="obj"></param>
		private void OnActionFinished(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.Finished", obj);
		}

		/// <summary>
		/// 角色进入托管状态
		/// </summary>
		/// <param name="obj"></param>
		private void OnActionAutoPlay(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.AutoPlay", obj);
		}

		private void OnActionDissolve(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.Dissolve", obj);
		}

		private void OnActionContinue(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.Continue", obj);
		}

		private void OnActionAgentPlay(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.AgentPlay", obj);
		}

		private void OnActionCut(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.Cut", obj);
		}

		private void OnActionDouble(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.Double", obj);
		}

		private void OnActionGrap(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.Grap", obj);
		}

		private void OnActionPokers(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.Pokers", obj);
		}

		private void OnActionRatio(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.Ratio", obj);
		}

		private void OnActionRestart(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.Restart", obj);
		}

		private void OnActionShown(JsonObject obj)
		{
			OnReceiveNewMessage("Table.Action.Shown", obj);
		}

		#endregion

		#region Messages & InvokeHandlers ==================================================================


		/// <summary>
		/// 收到新消息
		/// </summary>
		/// <param name="data"></param>
		protected void OnReceiveNewMessage(string messageType, JsonObject data)
		{
			// The message is built, subscribed to OnEndInvokedMessage and queued under the same
			// lock that DequeueMessage and ResetMessage take.
			lock (mLocker)
			{
				var msg = new GameTableMessage(messageType, data);
				msg.Invoked += OnEndInvokedMessage;
				mMessages.Enqueue(msg);
				HasNewMessage = true;
			}
		}

		/// <summary>
		/// 消息处理完毕，回馈给服务端处理结果，以便客户端断开后重连时获取丢失消息
		/// </summary>
		/// <param name="target"></param>
		private void OnEndInvokedMessage(GameTableMessage target, bool dispose)
		{
			// Acknowledges only messages whose body "id" equals this table's Id and whose msgId
			// converts to something other than the -1 fallback. For example, the body
			// {"id":"T1","msgId":42} on table T1 sends MsgHandled with msgId 42.
			if (target.Get("id")?.ToString() == Id) 
			{
				//此处请求为不需要执行响应的请求
				int msgId = DataConverter.ToInt(target.Get("msgId"), -1);
				if (msgId != -1)
				{
					// This goes through SendAction, so it is dropped with a warning while IsEnter
					// is false.
					SendAction("Table.Action.MsgHandled", new Dictionary<string, object>() { { "msgId", msgId } });
				}
			}
			// Once detached, a second EndInvoked on the same message finds no subscriber and does
			// nothing, so the message is not acknowledged twice.
			target.Invoked -= OnEndInvokedMessage;
			// Clearing this flag lets the next DequeueMessage hand out the following message. A
			// message handed out before a reset ends without touching the one now running.
			if (target == mCurrentMessage)
				mMessageInvoking = false;
			if (dispose)
			{
				target.Dispose();
				target = null;
			}
		}

		/// <summary>
		/// 从消息队列内获取最先获取到的消息，并开始执行处理。
		/// 每个消息在执行时会占据一个锁定，结束执行后(EndInvoke)释放锁以允许继续执行下一条消息
		/// </summary>
		/// <returns></returns>
		internal GameTableMessage DequeueMessage()
		{
			// Returns null before EnterGame succeeds, while a message is still running, or when
			// the queue is empty, so callers must keep polling.
			if (!this.IsEnter)
			{
				return null;
			}
			if (mMessageInvoking || mMessages.Count < 1)
			{
				return null;
			}
			// The busy flag and timestamp are set before the message is taken, so the watchdog
			// counts from the hand-out.
			mMessageInvoking = true;
			mBeginInvokeTime = DateTime.Now;
			lock (mLocker)
			{
				mCurrentMessage = mMessages.Dequeue();
			}

			if (!mIsDogRunning) 
			{
				mIsDogRunning = true;
				mWatchDog.Start();
			}
			return mCurrentMessage;

		}

		#endregion

		#region 


		public void EnterGame(Dictionary<string, object> parameters = null, Action<Response> callback = null)
		{
			// IsEnter becomes true only on a successful response; the callback gets the response
			// either way.
			SendAction("Table.Action.Enter", parameters, r =>
			{
				if (r.IsSuccess)
				{
					IsEnter = true;
				}
				callback?.Invoke(r);
			});
		}

		public virtual void SendAction<T>(string actionName, Dictionary<string, object> parameters = null, Action<T> callback = null) where T : Response, new()
		{
			// Enter and init are exempt because they are sent before the table has entered; every
			// other action is dropped with a warning until IsEnter is true.
			if (actionName != "Table.Action.Enter" && actionName != "Table.OnInitTable") 
			{
				if (!IsEnter)
				{
					Debug.LogWarning(string.Format("发送GameTable命令{0}失败：IsEnter={1}, IsInitialized={2}, IsOver={3}", actionName, IsEnter, IsInitialized, IsOver));
					return;
				}
			}
			// The action name goes out as the "action" field next to the caller's parameters, on
			// the GameActionRoute route.
			new Request(GameActionRoute)
				.Add("action", actionName)
				.Add(parameters)
				.Execute<T>(callback);
		}

		public virtual void SendAction(string actionName, Dictionary<string, object> parameters = null, Action<Response> callback = null)
		{
			if (actionName != "Table.Action.Enter" && actionName != "Table.OnInitTable")
			{
				if (!IsEnter)
				{
					Debug.LogWarning(string.Format("发送GameTable命令{0}失败：IsEnter={1}, IsInitialized={2}, IsOver={3}", actionName, IsEnter, IsInitialized, IsOver));
					return;
				}
			}
			new Request(GameActionRoute)
				.Add("action", actionName)
				.Add(parameters)
				.Execute<Response>(callback);
		}


		public virtual void Continue(Action<Response> callback = null)
		{
			SendAction("Table.Action.Continue", null, callback);
		}


		public virtual void GetLocations(Action<LocationActionResult> callback = null)
		{
			SendAction<LocationActionResult>("Table.Action.Location", null, callback);
		}


		public virtual void GetVoiceOpenId(Action<VoiceOpenIdActionResult> callback = null)
		{
			SendAction<VoiceOpenIdActionResult>("Table.Action.VoiceOpenId", null, callback);
		}


		public virtual string GameActionRoute
		{
			get { return "game.gameHandler.action"; }
		}




		/// <summary>
		/// 应用焦点发生变化时通知服务端
		/// </summary>
		/// <returns></returns>
		protected virtual void OnFocusChanged(bool focus)
		{
			// Nothing is sent before entering, or by a non-Gold table once it is over, while a
			// Gold table keeps reporting after IsOver. The value sent is 1 when focus is gained
			// and 0 when it is lost.
			if (!IsEnter) 
			{
				return;
			}
			if (this.Type != GameTableType.Gold && IsOver) 
			{
				return;
			}
			SendAction("Table.Action.Focus", new Dictionary<string, object>() { { "value", focus ? 1 : 0 } });
		}


		/// <summary>
		/// 设置AgentPlay状态
		/// </summary>
		public virtual void SendAgentPlay(AgentPlayType type, int round, Action<Response> callback = null)
		{
			SendAction("Table.Action.AgentPlay", new Dictionary<string, object>() { { "type", (int)type }, { "round", round } }, callback);
		}




		/// <summary>
		/// 当出现网络错误，与服务器的连接被中断时调用，若派生类需实现此方法，需要将基类方法调用
		/// </summary>
		public virtual void OnDisconnected()
		{
			// Pauses the watchdog and unregisters every handler from AppContext, but keeps
			// mEventHandlers so that OnReconnected can register them again.
			mIsPaused = true;
			foreach (var item in mEventHandlers)
			{
				foreach (var handler in item.Value)
				{
					SoldaRex.AppContext.UnRegisterEvent(item.Key, handler);
				}
			}
		}

		/// <summary>
		/// 网络连接恢复后调用，派生类应该在此方法中恢复数据，若派生类需实现此方法，需要将基类方法调用
		/// </summary>
		public virtual void OnReconnected()
		{
			// Queued messages are dropped without being ended, so none of them is acknowledged.
			// Clearing IsEnter means EnterGame must succeed again before other actions can be
			// sent.
			ResetMessage();
			this.IsEnter = false;
			this.IsInitialized = false;
			foreach (var item in mEventHandlers)
			{
				foreach (var handler in item.Value)
				{
					SoldaRex.AppContext.RegisterEvent(item.Key, handler);
				}
			}
		}

		/// <summary>
		/// 重置消息
		/// </summary>
		public void ResetMessage()
		{
			this.HasNewMessage = false;
			lock (mLocker)
			{
				mMessages.Clear();
				mMessages.TrimExcess();
			}
			// Clearing this lets DequeueMessage hand out new messages even if the previous one
			// never ended; clearing mIsPaused resumes the watchdog.
			mMessageInvoking = false;
			mIsPaused = false;
		}


		#endregion

		#region Supported Methods ==================================================================

		public virtual void Dispose()
		{
			try
			{
				// Any exception from Abort is swallowed; setting mIsDisposed afterwards also ends
				// the watchdog loop on its next check.
				mWatchDog.Abort();
			}
			catch { }
			mIsDisposed = true;
			foreach (var item in mEventHandlers)
			{
				foreach (var handler in item.Value)
				{
					SoldaRex.AppContext.UnRegisterEvent(item.Key, handler);
				}
			}
			// Once this map is cleared, a later OnReconnected has nothing to register.
			mEventHandlers.Clear();
			mMessages.Clear();

			SoldaRex.AppContext.AppFocusChanged -= OnFocusChanged;
		}

		#endregion
	}


	/// <summary>
	/// Adds the table state a concrete table exposes, with players typed as P; T is the concrete
	/// table type itself.
	/// </summary>
	public class GameTableBase<T, P> : GameTableBase
		where T : GameTableBase<T, P>, new()
		where P : TablePlayerBase, new()
	{
		/// <summary>
		/// 游戏桌名称
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 桌子UUID
		/// </summary>
		public string UnionId { get; set; }

		/// <summary>
		/// 表标题
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// 房主ID
		/// </summary>
		public int MasterId { get; set; }

		/// <summary>
		/// 共N局
		/// </summary>
		public int MaxStep { get; set; }

		/// <summary>
		/// 当前局数
		/// </summary>
		public int Step { get; set; }

		/// <summary>
		/// 座位
		/// </summary>
		public int[] Seats { get; set; }

		/// <summary>
		/// 游戏桌状态
		/// </summary>
		public GameTableState State { get; set; }

		/// <summary>
		/// 当前执行玩家ID
		/// </summary>
		public int PlayingId { get; set; }

		/// <summary>
		/// 当前回合
		/// </summary>
		public int Round { get; set; }

		/// <summary>
		/// 倒计时结束时间
		/// </summary>
		public int RoundTimeout { get; set; }

		/// <summary>
		/// 倒计时
		/// </summary>
		public int RoundTimeLeft { get; set; }

		/// <summary>
		/// 时间
		/// </summary>
		public DateTime Time { get; set; }

		/// <summary>
		/// 玩家列表
		/// </summary>
		public P[] Players { get; set; }


		public override void SendAction(string actionName, Dictionary<string, object> parameters = null, Action<Response> callback = null)
		{
			// Outside the Playing state, SentPokers and PlayAction are dropped with a warning.
			// Only this non-generic overload checks State, so calls through SendAction<T> reach
			// the base checks directly.
			if (this.State != GameTableState.Playing) 
			{
				if (actionName == "Table.Action.SentPokers" || actionName == "Table.Action.PlayAction") 
				{
					UnityEngine.Debug.LogWarning(string.Format("游戏状态为[{0}]，不允许发送指令：{1}", this.State.ToString(), actionName));
					return;
				}
			}
			base.SendAction(actionName, parameters, callback);
		}
	}
}
