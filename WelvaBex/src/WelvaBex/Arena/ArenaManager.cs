/*
 * Turns arena push messages into typed static events and sends arena requests. Initialize adds the
 * one component, hooks reconnects and registers a handler for each ArenaEvents route; each handler
 * converts the JsonObject and drops null or unconvertible messages. Promotion pushes share one
 * PromotionProgressInfo: a waiting push creates it, and update, eliminated, promoted and prize
 * pushes change it only when it exists and their ArenaId matches, each then raising
 * PromotionProgressChanged with that same object. The request methods send a route with ids and
 * pass the typed response to the callback.
 */
using SoldaRex;
using SoldaRex.NetworkClient;
using SoldaRex.UI;
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace WelvaBex.Arena
{
    public class ArenaManager : MonoBehaviourBase
    {
        /// <summary>
        /// Set by Initialize so that later calls skip setup, and cleared when the application
        /// quits.
        /// </summary>
        private static ArenaManager mManager;
        /// <summary>
        /// The one promotion being tracked; it is null until a waiting push arrives or after
        /// ResetCurrentPromotion, and while it is null the other promotion pushes are ignored.
        /// </summary>
        private static PromotionProgressInfo mProgressInfo;

        /// <summary>
        /// Adds the component, subscribes to reconnects and registers handlers only when no
        /// component is held, so repeated calls don't subscribe twice.
        /// </summary>
        public static void Initialize()
        {
            if (mManager == null)
            {
                mManager = MainThreadHandler.AddComponent<ArenaManager>();
                GameManager.Reconnected += OnReconnected;
                RegisterGlobalEvents();
            }
        }

        #region -- 当前赛事信息 --
        /// <summary>
        /// 当前赛事位置
        /// </summary>
        public static ArenaPosition Position { get; set; }
        /// <summary>
        /// 当前赛事Id
        /// </summary>
        public static int CurrentArenaId { get; set; }
        /// <summary>
        /// 赛事排名改变事件
        /// </summary>
        public static event Action<ChampionInfo[]> RankChanged;
        /// <summary>
        /// 赛事晋级状态事件
        /// </summary>
        public static event Action<PromotionProgressInfo> PromotionProgressChanged;
        /// <summary>
        /// 赛事信息改变
        /// </summary>
        public static event Action<ArenaChangedInfo> ArenaInfoChanged;
        /// <summary>
        /// 等待进入游戏
        /// </summary>
        public static event Action<ArenaWaitforEntryInfo> ArenaWaitforEntry;
        /// <summary>
        /// 进入游戏失败
        /// </summary>
        public static event Action<ArenaEntryFailInfo> ArenaEntryFail;

        /// <summary>
        /// 当前赛事状态
        /// </summary>
        public static PromotionProgressInfo CurrentPromotionProgress
        {
            get { return mProgressInfo; }
        }

        /// <summary>
        /// 重置赛事状态
        /// </summary>
        public static void ResetCurrentPromotion()
        {
            // After this, update, eliminated, promoted and prize pushes are dropped until the next
            // waiting push creates a new object.
            mProgressInfo = null;
        }

        /// <summary>
        /// Registers the push handlers again after the connection is restored.
        /// </summary>
        private static void OnReconnected()
        {
            RegisterGlobalEvents();
        }

        public static void RegisterGlobalEvents()
        {
            AppContext.RegisterEvent(ArenaEvents.Champions, OnChampions);
            AppContext.RegisterEvent(ArenaEvents.WaitforPromotion, OnWaitforPromotion);
            AppContext.RegisterEvent(ArenaEvents.WaitforPromotionUpdated, OnWaitforPromotionUpdate);
            AppContext.RegisterEvent(ArenaEvents.Eliminated, OnEliminated);
            AppContext.RegisterEvent(ArenaEvents.Promoted, OnPromoted);
            AppContext.RegisterEvent(ArenaEvents.Prized, OnPrized);
            AppContext.RegisterEvent(ArenaEvents.ArenaInfoChanged, OnArenaInfoChanged);
            AppContext.RegisterEvent(ArenaEvents.WaitforEntry, OnArenaWaitforEntry);
            AppContext.RegisterEvent(ArenaEvents.EntryGameFail, OnArenaEntryFail);
        }

        /// <summary>
        /// Removes the same nine route and handler pairs that RegisterGlobalEvents adds;
        /// GameManager.Reconnected stays subscribed, so a later reconnect registers them again.
        /// </summary>
        public static void UnRegisterGlobalEvents()
        {
            AppContext.UnRegisterEvent(ArenaEvents.Champions, OnChampions);
            AppContext.UnRegisterEvent(ArenaEvents.WaitforPromotion, OnWaitforPromotion);
            AppContext.UnRegisterEvent(ArenaEvents.WaitforPromotionUpdated, OnWaitforPromotionUpdate);
            AppContext.UnRegisterEvent(ArenaEvents.Eliminated, OnEliminated);
            AppContext.UnRegisterEvent(ArenaEvents.Promoted, OnPromoted);
            AppContext.UnRegisterEvent(ArenaEvents.Prized, OnPrized);
            AppContext.UnRegisterEvent(ArenaEvents.ArenaInfoChanged, OnArenaInfoChanged);
            AppContext.UnRegisterEvent(ArenaEvents.WaitforEntry, OnArenaWaitforEntry);
            AppContext.UnRegisterEvent(ArenaEvents.EntryGameFail, OnArenaEntryFail);
        }

        /// <summary>
        /// Skips parsing entirely when no one listens; the null-conditional call checks again
        /// because a listener can unsubscribe before the queued main-thread call runs.
        /// </summary>
        private static void OnChampions(JsonObject msg)
        {
            if (RankChanged == null || msg == null) return;

            var champions = JsonUtils.FromJsonObject<ChampionInfo[]>(msg, null, null);
            if (champions == null) return;

            // Listeners update views and start coroutines, so they run on the main thread.
            MainThreadHandler.InvokeOnMainThread(() => RankChanged?.Invoke(champions));
        }

        /// <summary>
        /// The only place progress is created; it runs even with no listener, so the state is ready
        /// for later pushes and for CurrentPromotionProgress.
        /// </summary>
        private static void OnWaitforPromotion(JsonObject msg)
        {
            if (msg == null) return;

            var info = JsonUtils.FromJsonObject<WaitforPromotionInfo>(msg, null, null);
            if (info == null) return;

            // Replaces any earlier progress whatever its arena: while arena 5 is tracked, a
            // waiting push for arena 7 switches tracking to 7, and later pushes for 5 no longer
            // match.
            mProgressInfo = new PromotionProgressInfo()
            {
                State = ArenaPromotionState.Waiting,
                ArenaId = info.ArenaId,
                WaitforPromotion = info,
                TipsText = info.TipsText,
            };
            OnProgressChanged();
        }

        /// <summary>
        /// Leaves State unchanged, so an update after elimination still changes TipsText. Players
        /// are copied into the stored waiting info only when they are not blank, while TipsText is
        /// always overwritten, even with null.
        /// </summary>
        private static void OnWaitforPromotionUpdate(JsonObject msg)
        {
            if (mProgressInfo == null || msg == null) return;

            var info = JsonUtils.FromJsonObject<WaitforPromotionUpdateInfo>(msg, null, null);
            if (info == null) return;

            // Example: with progress for arena 3, an update for arena 4 is dropped.
            if (info.ArenaId != mProgressInfo.ArenaId) return;

            if (DataValidator.IsNullOrBlank(info.Players)==false
                && mProgressInfo.WaitforPromotion != null)
            {
                mProgressInfo.WaitforPromotion.Players = info.Players;
            }
            mProgressInfo.TipsText = info.TipsText;
            OnProgressChanged();
        }

        /// <summary>
        /// Sets State without checking the previous one, so the last push wins: promoted then
        /// eliminated ends as Eliminated, while the earlier Promotion data stays on the object.
        /// </summary>
        private static void OnEliminated(JsonObject msg)
        {
            if (mProgressInfo==null || msg == null) return;

            var info = JsonUtils.FromJsonObject<EliminationInfo>(msg, null, null);
            if (info == null) return;

            if (info.ArenaId != mProgressInfo.ArenaId) return;

            mProgressInfo.State = ArenaPromotionState.Eliminated;
            mProgressInfo.Elimination = info;
            OnProgressChanged();
        }

        /// <summary>
        /// Same matching and overwrite rules as OnEliminated, but setting Promoted.
        /// </summary>
        private static void OnPromoted(JsonObject msg)
        {
            if (mProgressInfo == null || msg == null) return;

            var info = JsonUtils.FromJsonObject<PromotionInfo>(msg, null, null);
            if (info == null) return;

            if (info.ArenaId != mProgressInfo.ArenaId) return;

            mProgressInfo.State = ArenaPromotionState.Promoted;
            mProgressInfo.Promotion = info;
            OnProgressChanged();
        }

        /// <summary>
        /// Same rules again, recording the final prize and the Prized state.
        /// </summary>
        private static void OnPrized(JsonObject msg)
        {
            if (mProgressInfo == null || msg == null) return;

            var info = JsonUtils.FromJsonObject<FinalPrizeInfo>(msg, null, null);
            if (info == null) return;

            if (info.ArenaId != mProgressInfo.ArenaId) return;

            mProgressInfo.State = ArenaPromotionState.Prized;
            mProgressInfo.Prize = info;
            OnProgressChanged();
        }

        /// <summary>
        /// Invokes listeners directly on the current thread, not through MainThreadHandler, and
        /// hands them the shared object that later pushes keep changing.
        /// </summary>
        private static void OnProgressChanged()
        {
            if (PromotionProgressChanged != null && mProgressInfo != null)
                PromotionProgressChanged(mProgressInfo);
        }

        /// <summary>
        /// This handler and the two entry handlers below forward the parsed payload only when a
        /// listener exists, calling it directly rather than on the main thread.
        /// </summary>
        private static void OnArenaInfoChanged(JsonObject msg)
        {
            if (ArenaInfoChanged == null || msg == null) return;

            var info = JsonUtils.FromJsonObject<ArenaChangedInfo>(msg, null, null);
            if (info == null) return;

            ArenaInfoChanged(info);
        }

        private static void OnArenaWaitforEntry(JsonObject msg)
        {
            if (ArenaWaitforEntry == null || msg == null) return;
            var info = JsonUtils.FromJsonObject<ArenaWaitforEntryInfo>(msg, null, null);
            if (info == null) return;

            ArenaWaitforEntry(info);
        }

        private static void OnArenaEntryFail(JsonObject msg)
        {
            if (ArenaEntryFail == null || msg == null) return;
            var info = JsonUtils.FromJsonObject<ArenaEntryFailInfo>(msg, null, null);
            if (info == null) return;

            ArenaEntryFail(info);
        }

        #endregion

        #region -- 数据控制 --
        /// <summary>
        /// 打开竞赛大厅
        /// </summary>
        public static void Open(OpenArenaParamInfo info = null)
        {
            // Position is set before the window is created; the parameter info may be null.
            Position = ArenaPosition.List;
            UIWindowController.CreateWindow("ArenaWindow", info);
        }

        /// <summary>
        /// 打开竞赛详情
        /// </summary>
        public static void OpenRoom(ArenaInfo info)
        {
            Position = ArenaPosition.Room;
            UIWindowController.CreateWindow("ArenaRoomWindow", info);
        }

        /// <summary>
        /// 进入
        /// </summary>
        public static void Entry(int id, Action<ArenaDetail> callback = null)
        {
            // Sends the arena id and converts the reply to ArenaDetail for the callback.
            new Request(ArenaRoute.ENTRY)
                .Add("arenaId", id)
                .Execute<ArenaDetail>(callback);
        }
        /// <summary>
        /// 离开
        /// </summary>
        public static void Leave(int id, Action<Response> callback = null)
        {
            new Request(ArenaRoute.LEAVE)
                .Add("arenaId", id)
                .Execute<Response>(callback);
        }
        /// <summary>
        /// 报名
        /// </summary>
        public static void Join(int id, Action<Response> callback = null)
        {
            new Request(ArenaRoute.JOIN)
                .Add("arenaId", id)
                .Execute<Response>(callback);
        }
        /// <summary>
        /// 退赛
        /// </summary>
        public static void Quit(int id, Action<Response> callback = null)
        {
            new Request(ArenaRoute.QUIT)
                .Add("arenaId", id)
                .Execute<Response>(callback);
        }
        /// <summary>
        /// 报名（合作平台）
        /// </summary>
        public static void JoinSeller(string arenaId, string tableId, string roomId, Action<Response> callback = null)
        {
            // Unlike Join, this takes the arena id as a string along with table and room ids, and
            // it uses the separate seller route.
            new Request(ArenaRoute.JOIN_SELLER)
                .Add("tableId", tableId)
                .Add("arenaId", arenaId)
                .Add("roomId", roomId)
                .Execute<Response>(callback);
        }
        /// <summary>
        /// 退赛（合作平台）
        /// </summary>
        public static void QuitSeller(string arenaId,string tableId,string roomId, Action<Response> callback = null)
        {
            new Request(ArenaRoute.QUIT_SELLER)
                .Add("tableId", tableId)
                .Add("arenaId", arenaId)
                .Add("roomId", roomId)
                .Execute<Response>(callback);
        }

        /// <summary>
        /// 继续晋级
        /// </summary>
        /// <param name="arenaId"></param>
        /// <param name="callback"></param>
        public static void Continue(int arenaId, Action<ArenaContinueResult> callback)
        {
            // The callback has no default here, unlike the other request methods.
            new Request(ArenaRoute.CONTINUE)
                .Add("arenaId", arenaId)
                .Execute<ArenaContinueResult>(callback);
        }
        #endregion

        /// <summary>
        /// As the Unity quit message, this destroys the component; clearing mManager lets a later
        /// Initialize add a fresh one, while progress state and event subscribers are kept.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (mManager != null)
            {
                MainThreadHandler.DestroyComponent<ArenaManager>();
            }
            mManager = null;
        }
    }
}
