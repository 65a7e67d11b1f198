/*
 * Drives the card-table scene. It picks how to enter a table from the scene parameters, enters the
 * game server with timed retries, and then turns table messages (init, update, players, pokers,
 * actions, finish, continue) into updates of a shared GameTable model and of the seat controllers,
 * hand view and action panel. CurrentTable is the state every handler reads and writes. After
 * init, its Players array is rotated so that index 0 is the local player, which lines it up with
 * the Players controller array. Handlers finish by calling message.EndInvoked, and those that
 * animate defer that call to the end of their animation callbacks. Arena tables add a promotion
 * flow gated by mIsGameTheEnd, and user actions go back to the server through
 * CurrentTable.SendAction.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SoldaRex;
using SoldaRex.UI;
using SoldaRex.GameTable;
using SoldaRex.PlatformBridge;
using WelvaBex;
using WelvaBex.Arena;
using WelvaBex.UI;
using WelvaBex.UI.Window;
using WelvaBex.UI.Pokers;
using WelvaBex.Scene.Hall;
using WelvaBex.Scene.Login;
using WelvaBex.Scene.GameTable;
using WelvaBex.UIs.Game;
using WelvaBex.UIs.Effect;
using WelvaBex.Window.GameTable;

public class GameTableController : GameTableSceneController<GameTable>
{
    public HandsPokerView HandsPokerView;
    public GameObject ReadyLayout;
    public GameObject InviteLayout;
    public TitleController TitleController;
    /// <summary>
    /// Seat controllers are read by index alongside CurrentTable.Players. Once the table rotation
    /// has run, element 0 is the local player's seat, which is why UpdateReadyButton,
    /// UpdatePlayPokerTipsView and the auto play code look only at Players[0].
    /// </summary>
    public PlayerController[] Players;
    public WaitForActionController WaitAction;
    public PokerLeftController PokerLeft;
    public GameObject AutoPlayLayout;
    /// <summary>
    /// Created here rather than assigned in the scene. OnActionChat reads its SoundDatas by chat id
    /// and has it play the matching sound.
    /// </summary>
    private GameChatController ChatController = new GameChatController();
    public GameObject VoiceView;

    /// <summary>
    /// 动画控制器
    /// </summary>
    public DealPokerAnimation DealPoker;

    /// <summary>
    /// 吃牌动作
    /// </summary>
    private WaitforAction mChiAction;
    /// <summary>
    /// 碰牌动作
    /// </summary>
    private WaitforAction mPengAction;
    /// <summary>
    /// 胡牌动作
    /// </summary>
    private WaitforAction mHuAction;
    /// <summary>
    /// 上跑动作
    /// </summary>
    private WaitforAction mForceAction;

    /// <summary>
    /// Position of the local player in CurrentTable.Seats, or -1 until found. OnInitTable sets it
    /// through UpdatePlayerSeatIndex, OnUpdatePlayers fills it when still -1, and
    /// OnClickGameFinshGoOn resets it so the next table recomputes it.
    /// </summary>
    private int mMeIndex = -1;

    /// <summary>
    /// Loading window shown while entering a table. Later steps close it, or WaitforArenaPromotion
    /// reuses it for the promotion wait text.
    /// </summary>
    private LoadingWindow _loadingInitWindow;

    /// <summary>
    /// 判断摸牌的用户
    /// </summary>
    private int _currentPokerOwner;

    /// <summary>
    /// 当前牌
    /// </summary>
    private PokerView _currentPokerView;

    /// <summary>
    /// Scene parameters parsed in Awake. It is null when the scene had none or tableType was
    /// missing or out of range, and CheckParamsOnStart treats null as a plain entry.
    /// </summary>
    private GameTableParamInfo mParamInfo;
    private DateTime mStartInitTime;
    /// <summary>
    /// Set from a successful enter response until OnInitTable arrives. The 5 second check in
    /// OnEnterGameCallback retries only while it is still set.
    /// </summary>
    private bool mIsWaitforInit;
    /// <summary>
    /// Starts true and becomes false while an arena game or a table change is in progress.
    /// OnArenaPromotionProgressChanged ignores progress unless it is true, so promotion screens do
    /// not cover a running game.
    /// </summary>
    private bool mIsGameTheEnd = true;
    /// <summary>
    /// Counts enter responses since the last OnInitTable, which resets it. The third timed-out
    /// response shows the error box instead of retrying.
    /// </summary>
    private int mRetryEnterTimes;

    public UIRecordSign RecordingSign;
    private string mVoiceOpenId;
    public GameTableTypeContorller CurrentTableTypeContorller;

    private object mInitLocker = new object();

    public GameObject WaittingLayout;
    public bool isTest;
    public GameObject TEST;

    public UIGameEffectController effect;
    public Transform tran;

    private UIWindow _gameResultWindow;

    private bool IsWaitingTimeOver;

    #region Awake/Start/OnDestroy

    protected override void Awake()
    {
        // Test mode skips all table setup; Start then only lays out a fixed hand.
        if (isTest)
        {
            return;
        }

        // Entries that carry a recording id, or that happen before login, return here, before
        // base.Awake and before any event subscription.
        string recId = AppContext.GetValue<string>("GameTableRecId");
        if (!string.IsNullOrEmpty(recId))//录屏进入先不管
            return;

        if (!GameManager.IsLogin)//未登录时先不管
            return;

        base.Awake();
        AppContext.GotoSameScene += OnGotoAction;
        // Removing before adding keeps a single subscription even if the handler was already
        // attached, so one progress change is not handled twice.
        ArenaManager.PromotionProgressChanged -= OnArenaPromotionProgressChanged;
        ArenaManager.PromotionProgressChanged += OnArenaPromotionProgressChanged;
        CurrentTable = new GameTable();
        // Parameters are read here but acted on later, in CheckParamsOnStart, after base.Start has
        // run.
        mParamInfo = AnalyzeSceneParams((Dictionary<string, object>)AppContext.GetSceneParams("GameTableScene"));
    }

    /// <summary>
    /// 开始
    /// </summary>
    protected override void Start()
    {
        if (isTest)
        {
            TEST.SetActive(true);
            // A fixed set of poker codes is laid out one second after start so the hand view can
            // be exercised without a server.
            int[] pokerArray = new int[] { 41, 85, 44, 24, 81, 108, 105, 23, 38, 35, 107, 103, 75, 102, 25, 98, 46, 71, 64, 42, 22 };
            var pokers = pokerArray.Select(x => new Poker(x));
            StartCoroutine(Wait(1, () =>
            {
                HandsPokerView.Init(pokers, true);
            }));
            return;
        }

        base.Start();
        // When the network is not Normal at start, disconnect handling runs first and a reconnect
        // is started; CheckParamsOnStart still runs straight after.
        if (AppContext.NetworkState != SoldaRex.NetworkClient.NetworkState.Normal)
        {
            OnNetworkDisconnected();
            ReconnectNetwork();
        }
        CheckParamsOnStart();
    }

    protected override void OnDestroy()
    {
        // Arena state lives on the static ArenaManager, so it is reset here to keep the next scene
        // from seeing this table's arena id, position or promotion progress.
        ArenaManager.CurrentArenaId = 0;
        ArenaManager.Position = ArenaPosition.None;
        ArenaManager.PromotionProgressChanged -= OnArenaPromotionProgressChanged;
        ArenaManager.ResetCurrentPromotion();
        AppContext.GotoSameScene -= OnGotoAction;
        base.OnDestroy();
    }

    /// <summary>
    /// 检查进入时初始化游戏桌的方式（进入当前游戏、进入指定游戏）
    /// </summary>
    private void CheckParamsOnStart()
    {
        // Non-arena or parameterless entries enter the current game directly. Arena entries choose
        // in order: enter by table id, show the promotion progress passed in ParamData, or show
        // cached progress for the same arena id. If none of these applies, nothing is started
        // here.
        if (mParamInfo == null || mParamInfo.TableType != GameTableType.Arena)
        {
            _loadingInitWindow = LoadingWindow.Show("正在加载游戏桌");
            CurrentTable.EnterGame(null, OnEnterGameCallback);
        }
        else
        {
            // An arena id of 0 or less keeps whatever ArenaManager already holds.
            if (mParamInfo.ArenaId > 0)
                ArenaManager.CurrentArenaId = mParamInfo.ArenaId;
            // Cleared before entering so that progress events during the game are ignored. The two
            // promotion branches set it back to true because OnArenaPromotionProgressChanged only
            // acts when it is true.
            mIsGameTheEnd = false;
            ArenaManager.Position = ArenaPosition.Game;
            if (!DataValidator.IsNullOrBlank(mParamInfo.TableId))
            {
                _loadingInitWindow = LoadingWindow.Show("正在加载游戏桌");
                CurrentTable.EnterGame(null, OnEnterGameCallback);
            }
            else if (mParamInfo.ParamData != null)
            {
                // ParamData of any other type falls through without action.
                var info = mParamInfo.ParamData as PromotionProgressInfo;
                if (info != null)
                {
                    mIsGameTheEnd = true;
                    OnArenaPromotionProgressChanged(info);
                }
            }
            else if (ArenaManager.CurrentPromotionProgress != null && ArenaManager.CurrentPromotionProgress.ArenaId == ArenaManager.CurrentArenaId)
            {
                mIsGameTheEnd = true;
                OnArenaPromotionProgressChanged(ArenaManager.CurrentPromotionProgress);
            }
        }
    }

    private void OnGotoAction(Dictionary<string, object> dic)
    {
        if (UnityEngine.Debug.logger.logEnabled)
            UnityEngine.Debug.LogFormat("GameTable.OnGotoAction:{0}", dic == null ? "null" : dic.ToJson());
        // Called when a request to open this same scene arrives while it is already open. Empty
        // parameters, or parameters that AnalyzeSceneParams rejects, are ignored.
        if (dic.IsNullOrBlank())
            return;

        var info = AnalyzeSceneParams(dic);
        if (info == null)
            return;

        //隐藏场次结束界面
        UIWindowController.SetWindowState(nameof(ArenaPromotionWindow), UIWindowState.Hide);
        UIWindowController.SetWindowState(nameof(ArenaContinueWindow), UIWindowState.Hide);
        UIWindowController.SetWindowState(nameof(FreeMatchingContinueWindow), UIWindowState.Hide);
        UIWindowController.SetWindowState(nameof(GameResultWindow), UIWindowState.Hide);
        // Dropping the reference makes OnArenaPromotionProgressChanged create a fresh promotion
        // window next time instead of updating the hidden one.
        mArenaPromotionWindow = null;

        //重置进度信息
        if (info.TableType == GameTableType.Arena)
            ArenaManager.ResetCurrentPromotion();

        //执行当前游戏类型切换操作
        if (CurrentTable.Type != info.TableType && !DataValidator.IsNullOrBlank(info.TableId))
        {
            // A different table type with a table id asks first: cancel returns to the hall, and
            // enter switches tables through the hall service. The same type with a table id
            // reloads the game without asking. No table id leaves only the hidden windows and the
            // reset progress.
            UIMessageBox.ShowMessageBox("提示", "您参加的游戏已经开始，是否进入游戏？", false, null,
                new MessageBoxButtonData("取消", d =>
                {
                    AppContext.LoadScene("HallScene", "LoadingScene", null);
                }),
                new MessageBoxButtonData("立即进入", d =>
                {
                    GotoGameByParams(info);
                })
            );
        }
        else if (!DataValidator.IsNullOrBlank(info.TableId))
        {
            _loadingInitWindow = LoadingWindow.Show("正在进入游戏......");

            ChangeCurrentGame();
        }
    }

    private void GotoGameByParams(GameTableParamInfo info)
    {
        _loadingInitWindow = LoadingWindow.Show("正在进入游戏......");
        // The change request is answered through a callback, and all UI work is marshalled back
        // with InvokeOnMainThread. A failure offers a retry that repeats this method with the same
        // info.
        HallBusiness.ChangeTable(info.TableId, r =>
        {
           InvokeOnMainThread(() =>
            {
                if (!r.IsSuccess)
                {
                    UIMessageBox.ShowMessageBox("错误", r.ErrorMessage,
                        new MessageBoxButtonData("取消"),
                        new MessageBoxButtonData("重试", d =>
                        {
                            GotoGameByParams(info);
                        })
                    );
                    return;
                }

                // Arena state is set only after the server accepted the change, so a failed change
                // leaves ArenaManager untouched.
                if (info.TableType == GameTableType.Arena)
                {
                    if (info.ArenaId > 0)
                        ArenaManager.CurrentArenaId = info.ArenaId;
                    ArenaManager.Position = ArenaPosition.Game;
                }

                ChangeCurrentGame();
            });
        });
    }

    private void ChangeCurrentGame()
    {
        // The waiting and ended flags are cleared so the new table starts from a fresh entry
        // state. mRetryEnterTimes is not reset here, so the count carries over until OnInitTable
        // resets it.
        mIsWaitforInit = false;
        mIsGameTheEnd = false;

        // The old table is disposed and replaced before entering, so everything after this reads
        // the new instance.
        CurrentTable.Dispose();
        CurrentTable = new GameTable();

        CurrentTable.EnterGame(null, OnEnterGameCallback);
    }

    /// <summary>
    /// 场景参数分析
    /// </summary>
    /// <param name="dic">参数字典</param>
    /// <returns>场景参数对象</returns>
    private GameTableParamInfo AnalyzeSceneParams(Dictionary<string, object> dic)
    {
        if (dic.IsNullOrBlank())
            return null;
        GameTableType? tableType = null;
        // tableType must convert to an int from 0 up to the value of GameTableType.Arena. A failed
        // conversion gives -1 and, like any out-of-range value, makes the whole result null.
        if (dic.TryGetValue("tableType", out object obj))
        {
            int r = DataConverter.ToInt(obj, -1);
            if (r >= 0 && r <= (int)GameTableType.Arena)
                tableType = (GameTableType)r;
        }
        if (tableType == null)
            return null;
        var info = new GameTableParamInfo() { TableType = tableType.Value };
        // Missing keys are tolerated: TryGetValue leaves obj null, which gives an empty table id,
        // whatever DataConverter.ToInt returns for null as the arena id, and null ParamData.
        dic.TryGetValue("tableId", out obj);
        info.TableId = obj == null ? string.Empty : obj.ToString();
        dic.TryGetValue("arenaId", out obj);
        info.ArenaId = DataConverter.ToInt(obj);
        dic.TryGetValue("data", out obj);
        info.ParamData = obj;
        return info;
    }

    #endregion

    #region CurrentTable.EnterGame回调

    /// <summary>
    /// 进入游戏桌回调
    /// </summary>
    /// <param name="response"></param>
    private void OnEnterGameCallback(Response response)
    {
        Debug.Log($"进入游戏服务器{(response.IsSuccess ? "成功" : "失败")}");

        // Every response counts toward the retry limit and restarts the timing, but only a
        // successful one arms the 5 second check below.
        mIsWaitforInit = false;
        mRetryEnterTimes++;
        mStartInitTime = DateTime.Now;
        //只有服务器返回的连接成功才执行超时检测
        if (response.IsSuccess)
        {
            mIsWaitforInit = true;
            InvokeOnMainThread(() =>
            {
                // Trace: the first success sets the count to 1 and a timeout re-enters; the second
                // gives 2 and re-enters again; the third gives 3, which is above 2, so the error
                // box appears. OnInitTable clears mIsWaitforInit, which makes a pending check do
                // nothing.
                StartCoroutine(Wait(5, () =>
                {
                    //5秒后还没有初始化完则刷新游戏
                    if (mIsWaitforInit && !IsDestroy)
                    {
                        if (mRetryEnterTimes > 2)
                        {
                            // Retrying here goes through ChangeCurrentGame, which replaces the
                            // table object instead of only re-entering.
                            UIMessageBox.ShowMessageBox("错误", "进入游戏失败", false, null,
                                new MessageBoxButtonData("返回", d =>
                                {
                                    AppContext.LoadScene("HallScene");
                                }) { ButtonType = ButtonType.Yellow},
                                new MessageBoxButtonData("重试", d =>
                                {
                                    ChangeCurrentGame();
                                })
                            );
                        }
                        else
                        {
                            Debug.LogWarning("进入游戏重试第" + mRetryEnterTimes + "次");
                            CurrentTable.EnterGame(null, OnEnterGameCallback);
                        }
                    }
                }));
            });
        }
        else
        {
            InvokeOnMainThread(() =>
            {
                // On arena tables a failed entry is treated as the table having ended, and the
                // code waits for promotion with a loading window instead of showing an error.
                if (CurrentTable.Type == GameTableType.Arena)
                    WaitforArenaPromotion(true);
                else
                {
                    if (_loadingInitWindow != null)
                        _loadingInitWindow.CloseWindow();
                    // Finished or missing tables offer both leaving and retrying; other codes only
                    // offer leaving. A null error message falls back to the game-over text.
                    switch (response.Code)
                    {
                        case StatusCodes.Game_Table_Finished:
                        case StatusCodes.Game_Table_Not_Found:
                            UIMessageBox.ShowMessageBox("错误", response.ErrorMessage ?? "游戏已结束", false, null,
                                new MessageBoxButtonData("返回大厅", d =>
                                {
                                    AppContext.LoadScene("HallScene");
                                }) { ButtonType = ButtonType.Yellow },
                                new MessageBoxButtonData("重试", d =>
                                {
                                    CurrentTable.EnterGame(null, OnEnterGameCallback);
                                })
                            );
                            break;
                        default:
                            UIMessageBox.ShowMessageBox("错误", response.ErrorMessage ?? "游戏已结束", false, null,
                                new MessageBoxButtonData("确定", d =>
                                {
                                    AppContext.LoadScene("HallScene");
                                })
                            );
                            break;
                    }
                }
            });
        }
    }
    #endregion

    #region 界面更新相关方法

    /// <summary>
    /// 更新玩家信息显示
    /// </summary>
    private void UpdatePlayerView()
    {
        // Walks the table's player array and the seat controllers by the same index, so it relies
        // on the rotation from UpdatePlayerSeatIndex to put each player on the right seat. An Id
        // of 0 marks an empty seat.
        for (int i = 0, length = CurrentTable.Players.Length; i < length; i++)
        {
            var player = Players[i];
            var tablePlayer = CurrentTable.Players[i];
            if (tablePlayer.Id == 0)
            {
                player.SetNull();
                continue;
            }
            player.IsMaster = tablePlayer.Id == CurrentTable.MasterId;
            player.IsBanker = tablePlayer.Id == CurrentTable.BankerId;
            // Ready marks show only while the table is in the Ready state, and hu counts are
            // hidden only in that state.
            player.IsReady = tablePlayer.ReadyState == GameTableReadyState.Ready && CurrentTable.State == GameTableState.Ready;
            player.IsTing = tablePlayer.IsTing;
            player.HuNumText.gameObject.SetActive(CurrentTable.State != GameTableState.Ready);
            player.IsOffline = tablePlayer.Offline;
            player.Bind(tablePlayer);
        }
    }

    /// <summary>
    /// 初始化玩家胡息
    /// </summary>
    private void InitPlayerHuNum()
    {
        // Sums HuNum over each player's fixed groups. For example, groups worth 3 and 6 give 9,
        // and a player with no fixed groups gets 0. Later changes come from OnActionPlayAction.
        for (int i = 0, length = CurrentTable.Players.Length; i < length; i++)
        {
            int huNum = 0;
            var fixedPokers = CurrentTable.Players[i].FixedPokers;
            if (fixedPokers != null)
            {
                foreach (var fixedPoker in fixedPokers)
                {
                    huNum += fixedPoker.HuNum;
                }
            }
            Players[i].HuNum = huNum;
        }
    }

    /// <summary>
    /// 更新邀请按钮状态
    /// </summary>
    private void UpdateInviteButton()
    {
        // Only Normal tables can invite.
        if (CurrentTable.Type != GameTableType.Normal)
        {
            InviteLayout.SetActive(false);
            return;
        }
        // Outside step 1 the button keeps its current state.
        if (CurrentTable.Step != 1)
            return;

        // Full means at least 2 occupied seats on a two-player table and 3 otherwise. For example,
        // two taken seats at a three-player table keep the button visible, provided the table is
        // Ready and the local player is ready.
        bool isFull = Players.Count(x => x.UID != 0) >= (CurrentTable.Config.IsP2p ? 2 : 3);
        InviteLayout.SetActive(CurrentTable.State == GameTableState.Ready && Players[0].IsReady && !isFull);
    }

    /// <summary>
    /// 更新当前出牌玩家的提示
    /// </summary>
    /// <param name="playingId">当前出牌玩家</param>
    private void UpdatePlayerIndication(int playingId)
    {
        // A playingId of 0 leaves every seat's highlight and timer as they are.
        if (playingId == 0)
            return;

        for (int i = 0, length = CurrentTable.Players.Length; i < length; i++)
        {
            var isPlaying = CurrentTable.Players[i].Id == playingId && CurrentTable.State == GameTableState.Playing;
            // The countdown shows only for the turning player, only when that player does not own
            // the card face up on the table, and only when no claim actions are pending. Otherwise
            // the timer is hidden, while the turning highlight still follows isPlaying.
            if (isPlaying && playingId != _currentPokerOwner && DataValidator.IsNullOrBlank(CurrentTable.WaitforActions))
                Players[i].TimeLeft.Show(CurrentTable.RoundTimeLeft);
            else
                Players[i].TimeLeft.Hide();
            Players[i].IsTurningPlayer = isPlaying;
        }
    }

    /// <summary>
    /// 更新剩余牌数
    /// </summary>
    private void UpdateLeftPokerNum()
    {
        // The remaining count is shown only during Dealing and Playing.
        if (CurrentTable.State == GameTableState.Playing || CurrentTable.State == GameTableState.Dealing)
            PokerLeft.Show(CurrentTable.LeftPokerNum);
        else
            PokerLeft.Hide();
    }

    /// <summary>
    /// 初始化玩家的组合牌和已出的牌
    /// </summary>
    private void InitFixedView()
    {
        // Seats with an Id of 0 or less are skipped. Each seated player's fixed area is cleared
        // and rebuilt from the server state, action groups first and then played cards, so running
        // it again does not duplicate groups.
        foreach (var tablePlayer in CurrentTable.Players)
        {
            if (tablePlayer.Id <= 0)
                continue;

            var player = Players[GetIndexOfPlayer(tablePlayer.Id)];
            player.PlayPoker.FixedController.Clear();
            if (!DataValidator.IsNullOrBlank(tablePlayer.FixedPokers))
            {
                foreach (var fixedPoker in tablePlayer.FixedPokers)
                {
                    player.PlayPoker.FixedController.AddFixedOfAction(fixedPoker);
                }
            }
            if (!DataValidator.IsNullOrBlank(tablePlayer.SentPokers))
                player.PlayPoker.FixedController.AddFixedOfPlay(tablePlayer.SentPokers);
        }
    }

    /// <summary>
    /// 初始化手牌
    /// </summary>
    private void InitPokerView()
    {
        // When the local player is not seated, or has an empty hand, the hand view is left
        // untouched.
        var me = GameManager.FindPlayerById(CurrentTable.Players, AppContext.CurrentPlayer.Id);
        if (me == null || DataValidator.IsNullOrBlank(me.Pokers))
            return;

        var pokers = me.Pokers.ToList();
        // On round 0 the banker's shown card is taken out of the local hand first.
        // InitShowBankerPoker displays it and then re-inits the hand with the full me.Pokers,
        // which brings the card back.
        if (CurrentTable.BankerId == AppContext.CurrentPlayer.Id && CurrentTable.Round == 0 && pokers.RemoveAll(x => x.Code == CurrentTable.BankerPoker.Code) > 0)
            pokers.TrimExcess();

        // Round 0 plays the deal animation and inits the hand with the animated flag. Later
        // rounds, such as a reconnect mid-game, lay the hand out directly.
        if (CurrentTable.Round == 0)
        {
            DealPoker.PlayAnimation();
            HandsPokerView.Init(pokers.ToArray(), true);
        }
        else
        {
            HandsPokerView.Init(pokers.ToArray(), false);
        }
    }

    /// <summary>
    /// 显示庄家亮出的牌
    /// </summary>
    /// <param name="callback">显示完成回调</param>
    private void InitShowBankerPoker(Action callback)
    {
        // Outside Playing, or when no banker is found, the callback runs at once so the caller's
        // chain continues.
        if (CurrentTable.State != GameTableState.Playing)
        {
            callback();
            return;
        }

        bool isFirstRound = CurrentTable.Round == 0;
        int bankerIndex = GetIndexOfPlayer(CurrentTable.BankerId);
        if (bankerIndex == -1)
        {
            callback();
            return;
        }

        // After the banker card animation, a local banker on round 0 gets the full hand back,
        // undoing the removal done in InitPokerView. The callback then runs in every path.
        Players[bankerIndex].ShowBankerPoker(CurrentTable.BankerPoker, () =>
        {
            if (CurrentTable.BankerId == AppContext.CurrentPlayer.Id && CurrentTable.Round == 0)
            {
                var me = GameManager.FindPlayerById(CurrentTable.Players, AppContext.CurrentPlayer.Id);
                HandsPokerView.Init(me.Pokers, false);
            }
            callback();
        }, isFirstRound);
    }

    private void SetCurrentPokerView(int uid, PokerView pokerView)
    {
        // Records which player owns the card now face up on the table. UpdatePlayerIndication and
        // the next draw animation read this owner.
        _currentPokerOwner = uid;
        _currentPokerView = pokerView;
    }

    /// <summary>
    /// 更新当前打出和摸到的牌
    /// </summary>
    /// <param name="callback">动画完成回调</param>
    private void UpdateCurrentPlayPokerView(Action callback = null)
    {
        // Picks the first player with a freshly sent card and the first with a freshly drawn card.
        // OnUpdatePokers clears both fields before filling them, so these reflect only the latest
        // update.
        var sentPlayer = CurrentTable.Players.FirstOrDefault(x => x.LastSentPoker != null);
        var nextPlayer = CurrentTable.Players.FirstOrDefault(x => x.NextPoker != null);

        Action showNextPoker = null;
        if (nextPlayer != null)
        {
            // Showing a drawn card first puts the previous owner's face-up card back into that
            // owner's sent pile, then plays the draw animation. A drawn king gets an extra reset
            // step before the callback.
            showNextPoker = () =>
            {
                var player = Players[GetIndexOfPlayer(nextPlayer.Id)];
                player.PlayPoker.Bind(nextPlayer.NextPoker);

                Action playNextPoker = () =>
                {
                    UpdatePlayerIndication(CurrentTable.PlayingId);
                    SetCurrentPokerView(nextPlayer.Id, player.PlayPoker.PlayPokerView);
                    UpdateLeftPokerNum();
                    player.PlayPoker.Play(true, () =>
                    {
                        if (nextPlayer.NextPoker.IsKing)
                            player.PlayPoker.ResetKingPoker(callback);
                        else
                            callback();
                    });
                    GameManager.PlayAudio(nextPlayer.NextPoker, nextPlayer.Gender);
                };

                // With no previous owner (0, the starting value) the draw animation starts
                // immediately.
                if (_currentPokerOwner > 0)
                {
                    var sentPokers = CurrentTable.Players.FirstOrDefault(x => x.Id == _currentPokerOwner).SentPokers;
                    Players[GetIndexOfPlayer(_currentPokerOwner)].PlayPoker.ResetPoker(sentPokers, playNextPoker, null);
                }
                else
                {
                    playNextPoker();
                }
            };
        }

        // Runs after the sent card animation, so a sent card and a drawn card from the same update
        // play one after the other.
        Action finish = () =>
        {
            if (showNextPoker == null)
            {
                UpdatePlayerIndication(CurrentTable.PlayingId);
                callback();
            }
            else
            {
                showNextPoker();
            }
        };

        // Without a sent card, either the drawn card is shown or just the callback runs.
        if (sentPlayer == null)
        {
            if (showNextPoker != null)
                showNextPoker();
            else
                callback();
            return;
        }

        var sentController = Players[GetIndexOfPlayer(sentPlayer.Id)];
        sentController.IsTing = sentPlayer.IsTing;
        sentController.TimeLeft.Hide();
        // The sent card is animated only when nothing is shown face up, or when it differs from
        // the card already shown, so a repeated state does not replay the same throw.
        // ClearCurrentPokerView hides the view, which makes the next sent card animate again.
        if (_currentPokerView == null || !_currentPokerView.gameObject.activeSelf || sentPlayer.LastSentPoker.Code != _currentPokerView.Value.Code)
        {
            sentController.PlayPoker.Bind(sentPlayer.LastSentPoker);
            SetCurrentPokerView(sentPlayer.Id, sentController.PlayPoker.PlayPokerView);
            sentController.PlayPoker.Play(false, finish);
            GameManager.PlayAudio(sentPlayer.LastSentPoker, sentPlayer.Gender);
        }
        else
        {
            finish();
        }
    }

    /// <summary>
    /// 更新出牌提示
    /// </summary>
    private void UpdatePlayPokerTipsView()
    {
        // The local player may play only on their own turn, while Playing, and with no claim
        // actions pending.
        bool canPlay = CurrentTable.PlayingId == AppContext.CurrentPlayer.Id && CurrentTable.State == GameTableState.Playing && DataValidator.IsNullOrBlank(CurrentTable.WaitforActions);
        if (!canPlay)
        {
            HandsPokerView.CanPlayPoker = false;
            return;
        }

        // Under auto play, the server is asked to play the current round for the local player
        // instead of the hand being enabled.
        if (Players[0].PlayerInfo.AutoPlay)
        {
            CurrentTable.SendAgentPlay(AgentPlayType.Poker, CurrentTable.Round, null);
        }
        else
        {
            HandsPokerView.CanPlayPoker = true;
            Players[0].TimeLeft.Show(CurrentTable.RoundTimeLeft);
        }
    }

    #endregion

    #region 等待动作相关方法

    /// <summary>
    /// 更新等待玩家操作（吃、碰、胡）界面
    /// </summary>
    private void UpdateWaitforActionView()
    {
        // Cleared first so stale actions from an earlier update cannot be sent by a button click.
        ResetWaitforAction();
        if (CurrentTable.State != GameTableState.Playing || DataValidator.IsNullOrBlank(CurrentTable.WaitforActions))
        {
            WaitAction.gameObject.SetActive(false);
            return;
        }

        WaitAction.Release();
        var chiActions = new List<WaitforAction>();
        foreach (var action in CurrentTable.WaitforActions)
        {
            // Action types are grouped by numeric range: 100 to 199 chi, 200 peng, 300 to 399 and
            // 500 upward forced, 400 to 499 hu. For example, actions 150 and 420 enable chi and
            // hu, while 310 only records a forced action. Later entries of a group overwrite
            // earlier ones; chi actions are collected in a list.
            int type = (int)action.Type;
            if (type >= 100 && type < 200)
            {
                WaitAction.ChiEnabled = true;
                chiActions.Add(action);
            }
            else if (type == 200)
            {
                WaitAction.PengEnabled = true;
                mPengAction = action;
            }
            else if (type >= 300 && type < 400)
            {
                mForceAction = action;
            }
            else if (type >= 400 && type < 500)
            {
                WaitAction.HuEnabled = true;
                WaitAction.HuName = action.HuName;
                // On Default tables a hu cannot be passed.
                if (CurrentTable.Config.GameType == GameType.Default)
                    WaitAction.GuoEnabled = false;
                mHuAction = action;
            }
            else if (type >= 500)
            {
                mForceAction = action;
            }
        }

        // A forced action is sent automatically without asking the player. The exception is a hu
        // offered on a table that is not GameType.Default; then the player may still choose hu.
        if (mForceAction != null && (CurrentTable.Config.GameType == GameType.Default || mHuAction == null))
        {
            SendWaitforAction(mForceAction);
            Players[0].TimeLeft.Hide();
        }
        else if (Players[0].PlayerInfo.AutoPlay)
        {
            CurrentTable.SendAgentPlay(AgentPlayType.Action, CurrentTable.WaitforActionRound, null);
            WaitAction.gameObject.SetActive(false);
        }
        else
        {
            // Otherwise the panel is bound with the chi choices; the other buttons send the fields
            // stored above.
            Players[0].TimeLeft.Show(CurrentTable.RoundTimeLeft);
            WaitAction.Bind(chiActions.ToArray());
            WaitAction.gameObject.SetActive(true);
        }
    }

    private void ResetWaitforAction()
    {
        mChiAction = null;
        mPengAction = null;
        mHuAction = null;
        mForceAction = null;
    }

    /// <summary>
    /// 发送玩家选择的动作
    /// </summary>
    /// <param name="action">动作，为空时表示过</param>
    /// <param name="pose1">组合1</param>
    /// <param name="pose2">组合2</param>
    public void SendWaitforAction(WaitforAction action, int pose1 = -1, int pose2 = -1)
    {
        WaitAction.gameObject.SetActive(false);
        Players[0].TimeLeft.Hide();

        // The payload is type 0 when action is null, otherwise the action type with the chosen
        // groups. A value of -1 means unused, so pose1 2 and pose2 -1 send pose [2]. The round
        // ties the reply to WaitforActionRound.
        var data = new Dictionary<string, object>();
        if (action == null)
        {
            data.Add("type", 0);
        }
        else
        {
            data.Add("type", (int)action.Type);
            var poses = new List<int>();
            if (pose1 != -1)
                poses.Add(pose1);
            if (pose2 != -1)
                poses.Add(pose2);
            data.Add("pose", poses.ToArray());
        }
        data.Add("round", CurrentTable.WaitforActionRound);
        CurrentTable.SendAction("Table.Action.PlayAction", data);
    }

    /// <summary>
    /// mForceAction is null unless a forced action came together with a hu the player may still
    /// choose. Passing then sends that forced action; otherwise the null action sends type 0.
    /// </summary>
    public void OnActionGuoClick()
    {
        SendWaitforAction(mForceAction);
    }

    public void OnActionChiClick()
    {
        SendWaitforAction(mChiAction);
    }

    public void OnActionPengClick()
    {
        SendWaitforAction(mPengAction);
    }

    public void OnActionHuClick()
    {
        SendWaitforAction(mHuAction);
    }

    #endregion

    #region OnInitTable

    protected override void OnInitTable(GameTableMessage message)
    {
        // A table has arrived, so the retry count and the pending 5 second check are cleared, and
        // any earlier promotion window reference is dropped.
        mRetryEnterTimes = 0;
        mIsWaitforInit = false;
        //关闭正在初始化游戏桌窗口
        mArenaPromotionWindow = null;
        ArenaManager.ResetCurrentPromotion();
        // Windows left from an earlier game or from entering are hidden after a short delay.
        StartCoroutine(Wait(.3f, () =>
        {
            if (_loadingInitWindow != null)
                _loadingInitWindow.CloseWindow();
            UIWindowController.SetWindowState(nameof(ArenaPromotionWindow), UIWindowState.Hide);
            UIWindowController.SetWindowState(nameof(ArenaContinueWindow), UIWindowState.Hide);
            UIWindowController.SetWindowState(nameof(FreeMatchingContinueWindow), UIWindowState.Hide);
            UIWindowController.SetWindowState(nameof(GameResultWindow), UIWindowState.Hide);
            UIWindowController.SetWindowState("MessageBox", UIWindowState.Hide);
        }));

        InitTableInfo info = message.To<InitTableInfo>();
        // An unreadable message is finished immediately, and the game is treated as ended so
        // promotion progress can still show.
        if (info == null)
        {
            Debug.LogError("OnInitTable 消息反序列为空！");
            mIsGameTheEnd = true;
            message.EndInvoked();
            return;
        }

        CurrentTable.UnionId = info.UniqueId;
        CurrentTable.Id = info.Id;
        CurrentTable.Name = info.Name;
        CurrentTable.Type = info.Type;
        CurrentTable.MasterId = info.MasterId;
        CurrentTable.Config = info.Config;
        CurrentTable.MaxStep = info.MaxStep;
        CurrentTable.Title = info.Title;
        CurrentTable.State = info.State;
        CurrentTable.Step = info.Step;
        CurrentTable.Round = info.Round;
        CurrentTable.RoundTimeout = info.RoundTimeout;
        CurrentTable.RoundTimeLeft = info.RoundTimeLeft;
        CurrentTable.Time = info.Time;
        CurrentTable.LeftPokerNum = info.LeftPokerNum;
        CurrentTable.BankerId = info.BankerId;
        CurrentTable.AgentAvatar = info.AgentAvatar;
        CurrentTable.BankerPoker = info.BankerPoker;
        CurrentTable.PlayingId = info.PlayingId;
        CurrentTable.Seats = info.Seats;
        // Players are copied into an array here and rotated below by UpdatePlayerSeatIndex.
        CurrentTable.Players = info.Players.ToArray();
        CurrentTable.WaitforActionRound = info.WaitforActionRound;
        if (info.WaitforActions != null)
            CurrentTable.WaitforActions = info.WaitforActions.ToArray();
        else
            CurrentTable.WaitforActions = null;

        CurrentTable.IsInitialized = true;

        CurrentTableTypeContorller.CurrentTableType   = CurrentTable.Type;
        CurrentTableTypeContorller.CurrentIsKing = CurrentTable.Config.GameType == GameType.King;
        // Closed or Finished tables count as ended, which lets promotion progress be shown.
        mIsGameTheEnd = CurrentTable.State == GameTableState.Closed || CurrentTable.State == GameTableState.Finished;

        VoiceView.SetActive(CurrentTable.Type == GameTableType.Normal);

        if (CurrentTable.Type == GameTableType.Normal)
        {
            GameManager.AddHistoryTable(CurrentTable.Id, $"[{(CurrentTable.Config.IsP2p ? "2" : "3")}人模式{10}局]");
        }

        if (WaittingLayout.activeSelf)
            WaittingLayout.SetActive(false);

        // Order matters: the seat rotation must come before the view updates that index Players,
        // and InitFixedView and InitPokerView run after the views are cleared.
        ClearTableView();
        UpdatePlayerSeatIndex();
        UpdatePlayerView();
        InitPlayerHuNum();
        UpdateInviteButton();

        TitleController.Bind(CurrentTable);
        UpdatePlayerIndication(CurrentTable.PlayingId);
        UpdateReadyButton();
        UpdatePlayPokerTipsView();
        UpdateLeftPokerNum();
        InitFixedView();

        InitPokerView();

        // After 2 seconds the banker card, then the current sent or drawn card, then the claim
        // actions are shown in sequence. message.EndInvoked waits until the whole chain has
        // finished.
        StartCoroutine(Wait(2, () => {
            InitShowBankerPoker(() =>
            {
                UpdateCurrentPlayPokerView(() =>
                 {
                     UpdateWaitforActionView();
                     HandsPokerView.CanInputEnable = true;

                     //表示是重新连接的话则不处理
                     if (!info.IsWaiting && CurrentTable.Players[0].NextPoker != null)
                     {
                         // A non-king card drawn by the local player is sent straight back to the
                         // server as a played card; a king is not sent.
                         HandsPokerView.CanPlayPoker = false;
                         var poker = CurrentTable.Players[0].NextPoker;
                         if (!poker.IsKing)
                         {
                             CurrentTable.SendAction("Table.Action.SentPokers",
                            new Dictionary<string, object>()
                            {
                            { "poker", poker.Code}
                            }
                            );
                         }
                     }

                     message.EndInvoked();
                 });
            });
        }));
        
    }

    private void UpdatePlayerSeatIndex()
    {
        // Rotates the array so the local player comes first. For example, with the local player at
        // seat 1 of 3, the new order takes old indices 1, 2, 0. When the local player is not
        // seated, the server order is kept.
        if (CurrentTable.Players.Any(x => x.Id == AppContext.CurrentPlayer.Id))
        {
            mMeIndex = GetMeIndex();
            List<TablePlayer> list = new List<TablePlayer>();
            for (int i = 0, length = CurrentTable.Players.Length; i < length; i++)
            {
                list.Add(CurrentTable.Players[(mMeIndex + i) % length]);
            }
            CurrentTable.Players = list.ToArray();
        }
    }

    private int GetMeIndex()
    {
        // Linear search of Seats; returns -1 when the local player has no seat.
        int index = -1;
        for (int i = 0; i < CurrentTable.Seats.Length; i++)
        {
            if (CurrentTable.Seats[i] == AppContext.CurrentPlayer.Id)
            {
                index = i;
                break;
            }
        }
        return index;
    }
    #endregion

    #region OnDataInvalid
    protected override void OnDataInvalid(GameTableMessage message)
    {
        // The table is marked uninitialized and its message state is reset, then a fresh
        // OnInitTable is requested, which rebuilds the whole view.
        CurrentTable.IsInitialized = false;
        CurrentTable.ResetMessage();
        message.EndInvoked();
        CurrentTable.SendAction("Table.OnInitTable");
    }

    #endregion

    #region OnUpdateTable

    protected override void OnUpdateTable(GameTableMessage message)
    {
        UpdateTableInfo info = message.To<UpdateTableInfo>();
        // Messages for another table id are finished without effect.
        if (info == null || info.Id != CurrentTable.Id)
        {
            message.EndInvoked();
            return;
        }
        // Detects a move from dealing into Playing, measured before the state is overwritten; only
        // that change refreshes the claim actions.
        var isChangeToPlaying = CurrentTable.State >= GameTableState.Dealing && CurrentTable.State < GameTableState.Playing && info.State == GameTableState.Playing;
        CurrentTable.Round = info.Round;
        CurrentTable.RoundTimeLeft = info.RoundTimeLeft;
        CurrentTable.PlayingId = info.PlayingId;
        CurrentTable.State = info.State;
        CurrentTable.Time = info.Time;

        // The loading window closes one second later.
        if (_loadingInitWindow != null)
            StartCoroutine(Wait(1, () =>
            {
                _loadingInitWindow.CloseWindow();
            }));


        UpdateReadyButton();
        // The banker card display comes first, so the turn highlight and play tips appear after
        // it, and EndInvoked waits for it.
        InitShowBankerPoker(()=>
        {
            if (isChangeToPlaying)
                UpdateWaitforActionView();
            UpdatePlayerIndication(CurrentTable.PlayingId);
            UpdatePlayPokerTipsView();

            message.EndInvoked();
        });
    }
    #endregion

    #region OnUpdatePlayers
    protected override void OnUpdatePlayers(GameTableMessage message)
    {
        UpdatePlayersInfo info = message.To<UpdatePlayersInfo>();
        if (info == null || info.Id != CurrentTable.Id)
        {
            message.EndInvoked();
            return;
        }
        // Stays false when the update has no players or the local player is not seated, which
        // hides the auto play layout.
        var isAutoPlay = false;
        if (!info.Players.IsNullOrBlank())
        {
            // Filled here when an update arrives before OnInitTable has computed the seat.
            if (mMeIndex == -1)
                mMeIndex = GetMeIndex();

            List<PlayerUpdateInfo> playersInfo = new List<PlayerUpdateInfo>();
            for (int i = 0, length = info.Players.Length; i < length; i++)
            {
                // Applies the same rotation as UpdatePlayerSeatIndex, so playersInfo[i] lines up
                // with CurrentTable.Players[i]. Without a seat (mMeIndex -1) the server order is
                // kept, as UpdatePlayerSeatIndex keeps it.
                playersInfo.Add(info.Players[(Math.Max(mMeIndex, 0) + i) % length]);
            }
            
            for (int i = 0; i < CurrentTable.Players.Length; i++)
            {
                TablePlayer tp = CurrentTable.Players[i];
                PlayerUpdateInfo pInfo = playersInfo[i];
                // A different id means the seat changed hands, so a new TablePlayer is built and
                // the old one's cards and ready state are dropped. The same id updates the profile
                // fields in place.
                if(pInfo.Id != tp.Id)
                {
                    CurrentTable.Players[i] = new TablePlayer
                    {
                        Id = pInfo.Id,
                        NickName = pInfo.NickName,
                        Avatar = pInfo.Avatar,
                        Gender = pInfo.Gender,
                        Offline = pInfo.Offline,
                        Score = pInfo.Score,
                        AutoPlay = pInfo.AutoPlay
                    };
                }
                else
                {
                    tp.Id = pInfo.Id;
                    tp.NickName = pInfo.NickName;
                    tp.Avatar = pInfo.Avatar;
                    tp.Gender = pInfo.Gender;
                    tp.Offline = pInfo.Offline;
                    tp.Score = pInfo.Score;
                    tp.AutoPlay = pInfo.AutoPlay;
                }
                // The seat's current occupant, which may have been replaced above.
                if (CurrentTable.Players[i].Id == AppContext.CurrentPlayer.Id)
                    isAutoPlay = CurrentTable.Players[i].AutoPlay;
            }
        }
        UpdatePlayerView();
        UpdateInviteButton();
        UpdateAutoPlayView(isAutoPlay);

        message.EndInvoked();
    }
    #endregion

    #region OnUpdatePokers

    protected override void OnUpdatePokers(GameTableMessage message)
    {
        UpdatePokerInfo data = message.To<UpdatePokerInfo>();
        if (data == null || data.Id != CurrentTable.Id)
        {
            message.EndInvoked();
            return;
        }

        // Each seat's sent and drawn card is cleared first, so a player absent from the update
        // ends with neither, and UpdateCurrentPlayPokerView sees only this update's cards.
        if (!data.Players.IsNullOrBlank())
        {
            for (int i = 0; i < CurrentTable.Players.Length; i++)
            {
                CurrentTable.Players[i].NextPoker = null;
                CurrentTable.Players[i].LastSentPoker = null;
                var p = data.Players.FirstOrDefault(x => x.Id == CurrentTable.Players[i].Id);
                if (p == null)
                    continue;
                CurrentTable.Players[i].NextPoker = p.NextPoker;
                CurrentTable.Players[i].LastSentPoker = p.LastSentPoker;
                CurrentTable.Players[i].Score = p.Score;
                CurrentTable.Players[i].SentPokers = p.SentPokers;
                CurrentTable.Players[i].IsTing = p.IsTing;

                // Index 0 is the local player after rotation. Cards in the old hand but not the
                // new one are removed from the hand view; for example, old codes 5, 8, 9 and new
                // codes 5, 9 remove 8.
                if (i == 0)
                {
                    var tempPoker = CurrentTable.Players[0].Pokers.Where(x => !p.Pokers.Any(y => y.Code == x.Code)).ToArray();
                    CurrentTable.Players[0].Pokers = p.Pokers;
                    HandsPokerView.Remove(tempPoker);
                }
            }
        }
        CurrentTable.Round = data.Round;
        CurrentTable.State = data.State;
        CurrentTable.RoundTimeLeft = data.RoundTimeLeft;
        CurrentTable.LeftPokerNum = data.LeftPokerNum;
        CurrentTable.PlayingId = data.PlayingId;
        // A null list clears the pending claims.
        CurrentTable.WaitforActions = data.WaitforActions;
        CurrentTable.WaitforActionRound = data.WaitforActionRound;

        // Card animations finish before the claim panel and the drawn-card handling, and
        // EndInvoked waits for both.
        UpdateCurrentPlayPokerView(() =>
        {
            UpdateWaitforActionView();
            var poker = CurrentTable.Players[0].NextPoker;
            if (poker != null)
            {
                // A drawn king goes into the local hand and play is enabled. Any other drawn card
                // is sent back at once as played, unless the update says to wait.
                if (poker.IsKing)
                {
                    HandsPokerView.CanPlayPoker = true;
                    HandsPokerView.AddBankerPoker(poker);
                }
                else if (!data.IsWaiting)
                {
                    HandsPokerView.CanPlayPoker = false;
                    CurrentTable.SendAction("Table.Action.SentPokers",
                        new Dictionary<string, object>()
                        {
                        { "poker", poker.Code}
                        }
                        );
                }
            }

            message.EndInvoked();
        });
    }
    #endregion

    #region OnActionReady
    protected override void OnActionReady(GameTableMessage message)
    {
        ReadyInfo info = message.To<ReadyInfo>();
        if (info == null || info.Id != CurrentTable.Id || info.Players == null)
        {
            message.EndInvoked();
            return;
        }
        foreach (var ps in info.Players)
        {
            // Entries with Uid 0 are skipped. A player missing from the table only skips the model
            // update, and the seat marker is set only for an index in range.
            if (ps.Uid == 0) continue;

            TablePlayer tablePlayer = GameManager.FindPlayerById(CurrentTable.Players, ps.Uid);

            if (tablePlayer != null)
            {
                tablePlayer.ReadyState = ps.ReadyState;
            }

            int index = GetIndexOfPlayer(ps.Uid);
            if (index >= 0 && index < Players.Length)
            {
                Players[index].IsReady = ps.ReadyState == GameTableReadyState.Ready;
            }
        }
        UpdateInviteButton();

        message.EndInvoked();
    }
    #endregion

    #region OnActionChat

    protected override void OnActionChat(GameTableMessage message)
    {
        ChatInfo info = message.To<ChatInfo>();
        if (info == null || info.Id != CurrentTable.Id)
        {
            message.EndInvoked();
            return;
        }

        // Sound chats show the preset text on the speaker's seat and play its sound. Voice chats
        // go through PlayVoice. Other chat types are ignored.
        switch (info.ChatType)
        {
            case "Sound":
                Players[GetIndexOfPlayer(info.Uid)].Chat(ChatController.SoundDatas[info.ChatId].Text);
                ChatController.PlayChatSound(info.ChatId);
                break;
            case "Voice":
                PlayVoice(info);
                break;
        }

        message.EndInvoked();
    }
    #endregion

    #region OnActionDissolve

    protected override void OnActionDissolve(GameTableMessage message)
    {
        DissolveInfo info = message.To<DissolveInfo>();
        if (info.Id != CurrentTable.Id)
        {
            message.EndInvoked();
            return;
        }
        // Asks the local player to vote on dissolving the table; the reply sends value 0 to refuse
        // and 1 to agree. The message is finished before the player answers.
        UIMessageBox.ShowMessageBox(info.Title, info.Content, false, null,
            new MessageBoxButtonData("不同意", d => {
                CurrentTable.SendAction("Table.Action.Dissolve", new Dictionary<string, object>()
                {
                    { "value", 0 }
                });
            }),
            new MessageBoxButtonData("同意", d => {
                CurrentTable.SendAction("Table.Action.Dissolve", new Dictionary<string, object>()
                {
                    { "value", 1 }
                });
            })
        { ButtonType = ButtonType.Yellow });
        message.EndInvoked();
    }
    #endregion

    #region OnActionAutoPlay

    protected override void OnActionAutoPlay(GameTableMessage message)
    {
        object idObj = message.Get("id");
        // Ignored outside Playing or for another table id.
        if (CurrentTable.State != GameTableState.Playing || idObj == null || idObj.ToString() != CurrentTable.Id)
        {
            message.EndInvoked();
            return;
        }

        var isAutoPlay = false;
        foreach (var item in CurrentTable.Players)
        {
            if(item.Id == AppContext.CurrentPlayer.Id)
            {
                // The message names no player: it is about the local player, when seated. A
                // spectator's view is unchanged.
                isAutoPlay = item.AutoPlay = true;
                break;
            }
        }
        // Once auto play is on, a pending claim or the local turn is handed to the server at once,
        // because the refresh methods send the agent request.
        if (isAutoPlay)
        {
            if (!DataValidator.IsNullOrBlank(CurrentTable.WaitforActions))
            {
                UpdateWaitforActionView();
            }
            else
            {
                UpdatePlayPokerTipsView();
            }
        }
        UpdateAutoPlayView(isAutoPlay);

        message.EndInvoked();
    }
    #endregion

    #region OnActionAgentPlay
    protected override void OnActionAgentPlay(GameTableMessage message)
    {
        object idObj = message.Get("id");
        if (CurrentTable.State != GameTableState.Playing || idObj == null || idObj.ToString() != CurrentTable.Id)
        {
            message.EndInvoked();
            return;
        }
        // The server is playing for a player, so local play and the claim panel are disabled.
        HandsPokerView.CanPlayPoker = false;
        WaitAction.gameObject.SetActive(false);
        message.EndInvoked();
    }
    #endregion

    #region OnActionPlayAction

    protected override void OnActionPlayAction(GameTableMessage message)
    {
        PlayActionInfo info = message.To<PlayActionInfo>();

        if (info == null || info.FixedPokers == null)
        {
            message.EndInvoked();
            return;
        }

        // A claim has been resolved, so pending actions are cleared before UpdateWaitforActionView
        // hides the panel below.
        CurrentTable.WaitforActions = null;
        CurrentTable.LeftPokerNum = info.LeftPokerNum;
        FixedPoker fixedPoker = info.FixedPokers;

        // For the local player, the claimed cards and the cards of any extra groups leave the hand
        // view.
        if (fixedPoker.PlayerId == AppContext.CurrentPlayer.Id)
        {
            HandsPokerView.Remove(fixedPoker.Pokers);
            if (!fixedPoker.Poses.IsNullOrBlank())
            {
                foreach (var p in fixedPoker.Poses)
                {
                    HandsPokerView.Remove(p.Pokers);
                }
            }

        }

        var player = Players[GetIndexOfPlayer(fixedPoker.PlayerId)];
        player.TimeLeft.Hide();

        UpdatePlayerIndication(fixedPoker.PlayerId);
        // A double gang plays its own effect and stops local play. Other groups play the effect
        // whose numeric value equals their FixedType.
        if (fixedPoker.IsDoubleGang)
        {
            if (fixedPoker.PlayerId == AppContext.CurrentPlayer.Id)
            {
                HandsPokerView.CanPlayPoker = false;
                Players[0].TimeLeft.Hide();
            }

            player.ShowEffect.Play(UIGameEffectKey.ChongZhao);
        }
        else
        {
            player.ShowEffect.Play((UIGameEffectKey)fixedPoker.Type);
        }
        // Long and Zhao upgrade an existing group with the same id, so that group's old hu value
        // is removed before the new one is added. For example, an old group worth 3 and a new one
        // worth 6 raise the total by 3.
        if (fixedPoker.Type == FixedType.Long || fixedPoker.Type == FixedType.Zhao)
        {
            var fixedView = player.PlayPoker.FixedController.mFixedOfActionGroup.Find(x => x.ID == fixedPoker.Id);
            if (fixedView != null)
            {
                player.HuNum -= fixedView.HuNum;
            }
        }
        player.HuNum += fixedPoker.HuNum;
        UpdateWaitforActionView();
        
        // The action animation uses the card currently face up. Afterwards the timer returns
        // unless it was a double gang, the extra groups' hu values are added, and the message is
        // finished.
        player.PlayPoker.ActionPlay(fixedPoker, _currentPokerView, () =>
        {
            if (!fixedPoker.IsDoubleGang)
                player.TimeLeft.Show(CurrentTable.RoundTimeLeft);
            if (!fixedPoker.Poses.IsNullOrBlank())
            {
                foreach (var p in fixedPoker.Poses)
                {
                    player.HuNum += p.HuNum;
                }
            }
            message.EndInvoked();
        });
        GameManager.PlayAudio(info.FixedPokers.Type, CurrentTableTypeContorller.CurrentIsKing, player.PlayerInfo.Gender, fixedPoker.IsDoubleGang);
    }
    #endregion

    #region OnActionFinished

    protected override void OnActionFinished(GameTableMessage message)
    {
        FinishInfo data = message.To<FinishInfo>();

        // Ignored for another table, or when the table is already Closed or in GameToResult.
        if (data == null || data.Id != CurrentTable.Id || CurrentTable.State == GameTableState.Closed || CurrentTable.State == GameTableState.GameToResult)
        {
            message.EndInvoked();
            return;
        }

        // Result entries get name, avatar and gender from the table's players, plus a master flag.
        foreach (var info in data.Players)
        {
            TablePlayer tablePlayer = GameManager.FindPlayerById(CurrentTable.Players, info.Id);
            info.NickName = tablePlayer.NickName;
            info.Avatar = tablePlayer.Avatar;
            info.Gender = tablePlayer.Gender;
            info.IsMaster = info.Id == CurrentTable.MasterId;
        }

        foreach (var playerController in Players)
        {
            playerController.TimeLeft.Hide();
        }

        // Ready states are reset so the next game starts with no one ready.
        foreach (var tablePlayer in CurrentTable.Players)
        {
            tablePlayer.ReadyState = GameTableReadyState.Unknow;
        }
        CurrentTable.IsOver = data.Over;

        HandsPokerView.CanPlayPoker = false;
        WaitAction.gameObject.SetActive(false);

        //有人胡牌
        if (!DataValidator.IsNullOrBlank(data.WinnerIds))
        {
            // With winners, effects play first. After 2 seconds, scores are written to the seats;
            // when any player has marks, the draw score window runs before that step. The result
            // window opens one second later. EndInvoked comes 4 seconds after the 2 second wait on
            // Normal tables and 0.3 seconds on others, independent of the windows.
            ShowGameResultEffect(data);
            StartCoroutine(Wait(2f, () =>
            {
                StartCoroutine(Wait(CurrentTable.Type == GameTableType.Normal ? 4f : .3f, () => message.EndInvoked()));

                Action showwin = () =>
                {
                    foreach(var item in data.Players)
                    {
                        var player = GameManager.FindPlayerById(CurrentTable.Players, item.Id);
                        Players[GetIndexOfPlayer(player.Id)].ScoreText.text = item.Score.ToString();
                    }
                    StartCoroutine(Wait(1, () =>
                    {
                        UIWindowController.SetWindowState(nameof(DrawScoreWindow), UIWindowState.Hide);
                        ShowGameResult(data);
                    }));
                };

                if (data.Players.Where(x => !x.Marks.IsNullOrBlank()).Count() > 0)
                {
                    UIWindowController.CreateWindow(nameof(DrawScoreWindow), data, showwin);
                }
                else
                {
                    showwin();
                }
            }));
            return;
        }
        else
        {
            // Without winners, the result window opens after 2 seconds, with the same EndInvoked
            // timing.
            StartCoroutine(Wait(2f, () =>
            {
                StartCoroutine(Wait(CurrentTable.Type == GameTableType.Normal ? 4f : .3f, () => message.EndInvoked()));
                ShowGameResult(data);
            }));
            return;
        }
    }

    private void ShowGameResult(FinishInfo data)
    {
        // Marks the game as ended, which opens the gate for promotion progress, and locks the
        // hand.
        mIsGameTheEnd = true;
        AutoPlayLayout.SetActive(false);
        HandsPokerView.CanInputEnable = false;
        _gameResultWindow = UIWindowController.CreateWindow(nameof(GameResultWindow), data, () =>
        {
            // When the whole match is over, the final window follows the result window and the
            // table leaves the history list.
            if (data.Over)
            {
                UIWindowController.CreateWindow("GameFinshWindow", data);
                GameManager.RemoveHistoryTable(CurrentTable.Id);
            }
        });
        // Arena tables wait for promotion without a loading window, while the result window stays
        // up.
        if(CurrentTable.Type == GameTableType.Arena)
            WaitforArenaPromotion(false);
    }

    #endregion

    #region OnActionContinue

    protected override void OnActionContinue(GameTableMessage message)
    {
        // The message is finished before the table is replaced, since ChangeCurrentGame disposes
        // the current table.
        IsWaitingTimeOver = false;
        message.EndInvoked();
        _loadingInitWindow = LoadingWindow.Show("正在加载游戏桌");
        ChangeCurrentGame();
    }

    #endregion

    /// <summary>
    /// 显示动作结果的动画
    /// </summary>
    /// <param name="info"></param>
    private void ShowGameResultEffect(FinishInfo info)
    {
        // Only players listed in WinnerIds get an effect. Each hu type pairs a sound key, built
        // from a prefix plus the winner's gender, with its effect. For Hu, IsTouch is checked
        // before IsGun. Other hu types play nothing.
        foreach (var winner in info.Players)
        {
            if (Array.IndexOf(info.WinnerIds, winner.Id) != -1)
            {
                var player = Players[GetIndexOfPlayer(winner.Id)];
                switch (winner.HuType)
                {
                    case HuType.Hu:
                        if (winner.IsTouch)
                        {
                            var key = string.Format("GameSelfDrawnWin{0}", winner.Gender);
                            AudioManager.PlaySFX(key, true);
                            player.ShowEffect.Play(UIGameEffectKey.ZiMo);
                        }
                        else if (winner.IsGun)
                        {
                            var key = string.Format("GameWinLoser{0}", winner.Gender);
                            AudioManager.PlaySFX(key, true);
                            player.ShowEffect.Play(UIGameEffectKey.DianPao);
                        }
                        else
                        {
                            var key = string.Format("GameWin{0}", winner.Gender);
                            AudioManager.PlaySFX(key, true);
                            player.ShowEffect.Play(UIGameEffectKey.Hu);
                        }
                        break;
                    case HuType.WangDiao:
                        {
                            var key = string.Format("WangDiao{0}", winner.Gender);
                            AudioManager.PlaySFX(key, true);
                            player.ShowEffect.Play(UIGameEffectKey.WangDiao);
                        }
                        break;
                    case HuType.WangDiaoWang:
                        {
                            var key = string.Format("WangDiaoWang{0}", winner.Gender);
                            AudioManager.PlaySFX(key, true);
                            player.ShowEffect.Play(UIGameEffectKey.WangDiaoWang);
                        }
                        break;
                    case HuType.WangChuang:
                        {
                            var key = string.Format("WangChuang{0}", winner.Gender);
                            AudioManager.PlaySFX(key, true);
                            player.ShowEffect.Play(UIGameEffectKey.WangChuang);
                        }
                        break;
                    case HuType.TianHu:
                        {
                            var key = string.Format("GameWinAtFirst{0}", winner.Gender);
                            AudioManager.PlaySFX(key, true);
                            player.ShowEffect.Play(UIGameEffectKey.TianHu);
                        }
                        break;
                    case HuType.DiHu:
                        {
                            var key = string.Format("GameWinAtSecond{0}", winner.Gender);
                            AudioManager.PlaySFX(key, true);
                            player.ShowEffect.Play(UIGameEffectKey.DiHu);
                        }
                        break;
                    case HuType.SanLongWuKan:
                        {
                            var key = string.Format("GameThreeKongOrFivePong{0}", winner.Gender);
                            AudioManager.PlaySFX(key, true);
                            player.ShowEffect.Play(UIGameEffectKey.SanLongWuKan);
                        }
                        break;
                }
            }
        }
    }

    #region OnCustomEvents

    protected override void OnCustomEvents(GameTableMessage message)
    {
        // Custom events are only logged and finished.
        Debug.Log(message);
        message.EndInvoked();
    }
    #endregion

    #region 客户操作
    /// <summary>
    /// 手牌出牌事件
    /// </summary>
    /// <param name="poker"></param>
    public void OnPlayCard(Poker poker)
    {
        // Play is disabled before sending so the hand cannot send twice. A failed reply turns play
        // back on and shows a toast.
        HandsPokerView.CanPlayPoker = false;
        CurrentTable.SendAction("Table.Action.SentPokers",
            new Dictionary<string, object>()
            {
                {"poker",  poker.Code}
            },
            r =>
            {
                InvokeOnMainThread(() =>
                {
                    if (!r.IsSuccess)
                    {
                        HandsPokerView.CanPlayPoker = true;
                        UIGameToastController.AddToast(new GameToastData("出牌错误"));
                    }
                });
            }
        );
    }

    /// <summary>
    /// 邀请好友点击事件
    /// </summary>
    public void OnClickInvite()
    {
        if (CurrentTable.Type != GameTableType.Normal)
            return;
        WelvaBex.GameManager.PlayButtonSFX();
        // Shares a title, a text with the table title and id, a link that carries the table id,
        // and an icon through the platform share.
        PlatformManager.Current.Share($"桂林字牌【房号:{CurrentTable.Id}】",
            $"我在示例桂林字牌玩{CurrentTable.Title}，房号：{CurrentTable.Id}，速度来加入！",
            $"http://www.game-portal.example/Game_Detail.aspx?Id=4&roomId={CurrentTable.Id}",
            "https://image.game-portal.example/glzp/icon/glzp_icon_128.png");
    }

    /// <summary>
    /// 查看所有玩家位置点击事件
    /// </summary>
    public void OnClickCreateLocationInfoWindow()
    {
        if (CurrentTable.Type != GameTableType.Normal)
            return;
        WelvaBex.GameManager.PlayButtonSFX();
        CurrentTable.GetLocations(result =>
        {
            InvokeOnMainThread(() =>
            {
                // Result entries are reordered to follow the seat controllers and take the seat
                // avatars; entries that match no seat are dropped.
                if (result.Id == CurrentTable.Id && !result.Players.IsNullOrBlank())
                {
                    List<LocationActionResult.PlayerInfo> players = new List<LocationActionResult.PlayerInfo>();
                    foreach (var player in this.Players)
                    {
                        foreach (var info in result.Players)
                        {
                            if (info != null && player != null && info.Id == player.UID)
                            {
                                if (player.PlayerInfo != null)
                                    info.Avatar = player.PlayerInfo.Avatar;
                                players.Add(info);
                                break;
                            }
                        }
                    }
                    UIWindowController.CreateWindow("LocationInfoWindow", players);
                }
            });
        });
    }

    /// <summary>
    /// 再来一局(小结算界面确认点击事件)
    /// </summary>
    public void OnClickGameFinshGoOn()
    {

        WelvaBex.GameManager.PlayButtonSFX();

        UIWindowController.SetWindowState("MessageBox", UIWindowState.Hide);
        // On success, the hand and the face-up card are cleared and the waiting layout is shown.
        // mMeIndex is reset so seats are recomputed when the next table initializes.
        CurrentTable.Continue(r =>
        {
            if (r.IsSuccess)
            {
                InvokeOnMainThread(() =>
                {
                    UIWindowController.SetWindowState("GameFinshWindow", UIWindowState.Hide);
                    mMeIndex = -1;
                    WaittingLayout.SetActive(true);
                    HandsPokerView.Clear();
                    ClearCurrentPokerView();
                });
            }
            else {
                InvokeOnMainThread(() =>
                {
                    UIMessageBox.ShowMessageBox("重新开始游戏失败", r.ErrorMessage);
                });
            }
            IsWaitingTimeOver = true;
        });
    }
    #endregion

    #region 准备按钮相关方法
    /// <summary>
    /// 更新准备按钮状态
    /// </summary>
    private void UpdateReadyButton()
    {
        // Shown only on Normal tables, while the table is Ready and before the local player is
        // ready.
        if (CurrentTable.Type == GameTableType.Normal)
            ReadyLayout.SetActive(CurrentTable.State == GameTableState.Ready && !Players[0].IsReady);
        else
            ReadyLayout.SetActive(false);
    }

    /// <summary>
    /// 准备/取消准备按钮点击事件
    /// </summary>
    public void OnReadyClick()
    {

        WelvaBex.GameManager.PlayButtonSFX();

        // Hidden at once without waiting for the reply; state 1 asks to become ready.
        ReadyLayout.SetActive(false);
        CurrentTable.SendAction("Table.Action.Ready",
            new Dictionary<string, object>() { { "state", 1 } }
        );
    }
    #endregion

    #region 游戏托管相关方法

    private void UpdateAutoPlayView(bool isAutoPlay)
    {
        // Outside an initialized, unfinished, playing table, the layout is hidden and input is
        // left as it is. Inside one, input is disabled while auto play is on.
        if (!CurrentTable.IsInitialized || CurrentTable.IsOver || CurrentTable.State != GameTableState.Playing)
        {
            AutoPlayLayout.SetActive(false);
        }
        else
        {
            HandsPokerView.CanInputEnable = !isAutoPlay;
            AutoPlayLayout.SetActive(isAutoPlay);
        }
    }

    public void OnCancelAutoPlayClick()
    {
        CurrentTable.SendAction("Table.Action.CancelAuto", null,
            r => InvokeOnMainThread(() =>
            {
                // Local state changes only after the server accepts the cancel.
                if (!r.IsSuccess)
                    return;
                Players[0].PlayerInfo.AutoPlay = false;
                HandsPokerView.CanInputEnable = true;
                AutoPlayLayout.SetActive(false);
            })
        );
    }

    #endregion

    #region 更新动画相关方法
    private void ClearTableView()
    {
        ClearCurrentPokerView();
        foreach (var player in Players)
        {
            player.Clear();
        }
    }

    /// <summary>
    /// 清除内容
    /// </summary>
    private void ClearCurrentPokerView()
    {
        // The view is hidden, not released, so the activeSelf check in UpdateCurrentPlayPokerView
        // treats the next sent card as new.
        if (_currentPokerView == null)
            return;
        _currentPokerView.gameObject.SetActive(false);
    }

    #endregion

    #region 场次相关

    /// <summary>
    /// 等待场次晋级
    /// </summary>
    /// <param name="isLoading">是否有加载窗口</param>
    private void WaitforArenaPromotion(bool isLoading = true)
    {
        // Cached progress for the current arena is shown at once. Otherwise a 20 second wait
        // starts, and it ends early when OnArenaPromotionProgressChanged clears
        // mIsWaitforPromotion.
        if (ArenaManager.CurrentPromotionProgress != null && ArenaManager.CurrentPromotionProgress.ArenaId == ArenaManager.CurrentArenaId)
        {
            mIsGameTheEnd = true;
            OnArenaPromotionProgressChanged(ArenaManager.CurrentPromotionProgress);
            return;
        }
        // An existing loading window is reused and retitled.
        if (isLoading)
        {
            if (_loadingInitWindow == null)
                _loadingInitWindow = LoadingWindow.Show("等待晋级中，请稍后......");
            else
                _loadingInitWindow.Text = "等待晋级中，请稍后......";
        }
        mIsWaitforPromotion = true;
        StartCoroutine(Wait(20, () =>
        {
            if (mIsWaitforPromotion)
            {
                UIMessageBox.ShowMessageBox("错误", "等待超时，请重新进入比赛", false, null,
                    new MessageBoxButtonData("确定", d => AppContext.LoadScene("HallScene"))
                );
            }
        }));
    }

    /// <summary>
    /// Set while waiting for promotion and cleared by the progress handler, which stops the
    /// timeout's error box from appearing.
    /// </summary>
    private bool mIsWaitforPromotion;
    /// <summary>
    /// Reused across progress updates. OnGotoAction and OnInitTable drop it so the next update
    /// creates a new window.
    /// </summary>
    private ArenaPromotionWindow mArenaPromotionWindow;
    private void OnArenaPromotionProgressChanged(PromotionProgressInfo info)
    {
        UnityEngine.Debug.LogFormat("OnArenaPromotionProgressChanged: mIsGameTheEnd={0}", mIsGameTheEnd);
        // Progress that arrives during a running game, or null progress, is ignored. Window work
        // is posted through InvokeOnMainThread.
        if (!mIsGameTheEnd || info == null)
            return;

        mIsWaitforPromotion = false;

        InvokeOnMainThread(() =>
        {
            UIWindowController.SetWindowState(nameof(GameResultWindow), UIWindowState.Hide);
            if (_loadingInitWindow != null)
                _loadingInitWindow.CloseWindow();
            if (mArenaPromotionWindow == null)
                mArenaPromotionWindow = UIWindowController.CreateWindow(nameof(ArenaPromotionWindow)).GetComponent<ArenaPromotionWindow>();
            mArenaPromotionWindow.UpdateProgress(info);
        });
    }

    #endregion

    #region 断网重连相关方法
    /// <summary>
    /// 网络已经断开
    /// </summary>
    protected override void OnNetworkDisconnected()
    {
        // The table is told about the lost connection first, then the shared handler runs.
        if (CurrentTable != null)
            CurrentTable.OnDisconnected();
        NetworkHandler.OnNetworkDisconnected();
    }

    /// <summary>
    /// 网络已经连接
    /// </summary>
    protected override void OnNetworkReconnected()
    {
        // After reconnecting, an unfinished table re-enters the game, which goes through
        // OnEnterGameCallback and its retry checks.
        NetworkHandler.OnNetworkReconnected(r =>
        {
            if (CurrentTable != null && !CurrentTable.IsOver)
            {
                CurrentTable.OnReconnected();
                CurrentTable.EnterGame(null, OnEnterGameCallback);

            }
        });
    }
    /// <summary>
    /// 重新连接网络出错
    /// </summary>
    protected override void OnNetworkReconnectFail()
    {
        // The shared handler gets ReconnectNetwork as its retry action.
        NetworkHandler.OnNetworkReconnectFail(ReconnectNetwork);
    }
    #endregion

    #region 语音聊天相关

    public void PlayVoice(ChatInfo info)
    {
        // The voice id is fetched first if needed. The speaker's seat shows the speaking mark for
        // the message duration in RecordingSign's play callback.
        GetVoiceOpenId(() =>
        {
            RecordingSign.Play(info.ChatId, () =>
            {
                Debug.Log("播发语音消息：" + info.ChatId);
                Players[GetIndexOfPlayer(info.Uid)].Speaker(info.Duration);
            });
        });
    }

    public void TalkingStart()
    {

        WelvaBex.GameManager.PlayButtonSFX();

        // Recording starts only after a voice id is available.
        GetVoiceOpenId(() =>
        {
            RecordingSign.StartRecording();
        });
    }

    public void TalkingStop()
    {
        RecordingSign.StopRecording();
    }

    private void GetVoiceOpenId(Action callback)
    {
        // The id is cached, so once obtained the callback runs at once. The first success also
        // hooks OnSendVoiceMessage, so recorded voice goes out as a chat message. A failure shows
        // a toast and skips the callback.
        if (!DataValidator.IsNullOrBlank(mVoiceOpenId))
        {
            if (callback != null)
                callback();
            return;
        }
        CurrentTable.GetVoiceOpenId(r =>
        {
            InvokeOnMainThread(() =>
            {
                if (!r.IsSuccess)
                {
                    UIGameToastController.AddToast(new GameToastData("启动语音失败"));
                    return;
                }
                mVoiceOpenId = r.OpenId;
                RecordingSign.OpenId = mVoiceOpenId;
                RecordingSign.SendVoiceMessage += OnSendVoiceMessage;
                if (callback != null)
                    callback();
            });
        });
    }

    private void OnSendVoiceMessage(string fileId, double duration)
    {
        // Duration is sent as text with one decimal; for example, 2.36 seconds becomes 2.4.
        CurrentTable.SendAction("Table.Action.Chat",
            new Dictionary<string, object>()
            {
                {"type", "Voice"},
                {"id", fileId },
                {"duration",  duration.ToString("f1")}
            }
        );
    }


    #endregion

    /// <summary>
    /// 点击了聊天按钮
    /// </summary>
    public void OnClickCreateChatWindow()
    {

        WelvaBex.GameManager.PlayButtonSFX();

        UIWindowController.CreateWindow("ChatWindow", CurrentTable);
    }


    public void OnPlayTest()
    {
    }

    #region 工具方法

    private int GetIndexOfPlayer(int uid)
    {
        // Position in CurrentTable.Players, which after rotation is also the seat controller
        // index; returns -1 when the id is not seated.
        int index = 0;
        foreach (TablePlayer player in CurrentTable.Players)
        {
            if (player.Id == uid)
            {
                return index;
            }
            index++;
        }

        return -1;
    }

    private IEnumerator Wait(float waitTime, Action callback)
    {
        // Runs the callback once after the delay in scaled game time; a null callback just ends
        // the wait.
        yield return new WaitForSeconds(waitTime);
        if (callback != null) callback();
    }

    #endregion

}
