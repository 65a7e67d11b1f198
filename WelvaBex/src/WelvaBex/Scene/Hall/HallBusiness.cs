/*
 * Static wrappers for the hall's server routes. Each builds a Request with a route name and
 * arguments and passes the caller's callback to Execute. Most of these callbacks are not moved to
 * the main thread here; GetNews and StartFreeMatching do that themselves. GetNews adds a
 * PlayerPrefs cache keyed on the news version from Game.Settings. StartFreeMatching wraps
 * FreeMatchingJoin with a loading window and a timeout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SoldaRex;
using SoldaRex.Models;
using SoldaRex.UI;
using WelvaBex.Scene.GameTable;

namespace WelvaBex.Scene.Hall
{
    public static class HallBusiness
    {
        /// <summary>
        /// Booleans are sent as 1 or 0, and config is sent through its ToJsonObject.
        /// </summary>
        public static void CreateTable(GameTableConfig config, string cardType, bool autoBuyCard, bool isAgent, Action<EnterTableResult> callback)
        {
            new Request("hall.gameHandler.createGame")
                .Add("cardType", cardType)
                .Add("autoBuyCard", autoBuyCard ? 1 : 0)
                .Add("config", config.ToJsonObject())
                .Add("agent", isAgent ? 1 : 0)
                .Execute<EnterTableResult>(callback);
        }

        public static void JoinTable(string tableId, Action<EnterTableResult> callback = null)
        {
            new Request("hall.gameHandler.joinGame")
                .Add("tableId", tableId)
                .Execute<EnterTableResult>(callback);
        }

        /// <summary>
        /// Uses the join route; the extra change flag of 1 is what sets it apart from JoinTable.
        /// </summary>
        public static void ChangeTable(string tableId, Action<EnterTableResult> callback)
        {
            new Request("hall.gameHandler.joinGame")
                .Add("tableId", tableId)
                .Add("change", 1)
                .Execute<EnterTableResult>(callback);
        }

        public static void ResumeTable(string tableId, Action<Response> callback)
        {
            new Request("hall.gameHandler.resumeGame")
                .Add("tableId", tableId)
                .Execute<Response>(callback);
        }

        public static void BindParentId(string code, Action<Response> callback)
        {
            new Request("hall.gameHandler.bindParentId")
                .Add("code", code)
                .Execute<Response>(callback);
        }

        /// <summary>
        /// The callback gets the player parsed from the response's player field, or null when the
        /// request fails. It runs on whatever thread Execute calls back on.
        /// </summary>
        public static void GetPlayerInfo(int playerId, Action<PlayerInfo> callback)
        {
            new Request("hall.gameHandler.getPlayerInfo")
                .Add("uid", playerId)
                .Execute<Response>(r =>
	            {
		            if (callback != null)
			            callback(r.IsSuccess ? r.Get("player", (PlayerInfo)null) : null);
	            });
        }

        public static void SendVerifyCode(string phone, Action<Response> callback)
        {
            // type is always sent as 0 from this method.
            new Request("hall.gameHandler.sendVerifyCode")
                .Add("phone", phone)
                .Add("type", 0)
                .Execute<Response>(callback);
        }

        public static void BindPhone(string phone, string code, Action<Response> callback)
        {
            new Request("hall.gameHandler.bindPhone")
                .Add("phone", phone)
                .Add("code", code)
                .Execute<Response>(callback);
        }

        public static void RealNameAuth(string name, string idcardNo, Action<Response> callback)
        {
            new Request("hall.gameHandler.realNameAuth")
                .Add("name", name)
                .Add("idcardNo", idcardNo)
                .Execute<Response>(callback);
        }

        public static void GetTasks(Action<GetTasksResult> callback)
        {
            new Request("hall.gameHandler.getTasks")
                .Execute<GetTasksResult>(callback);
        }

        public static void GetBags(Action<GetBagsResult> callback)
        {
            new Request("hall.gameHandler.getBags")
                .Execute<GetBagsResult>(callback);
        }

        public static void UseBag(int bagId, int changeType, Action<Response> callback)
        {
            new Request("hall.gameHandler.useBag")
                .Add("id", bagId)
                .Add("change", changeType)
                .Execute<Response>(callback);
        }

        /// <summary>
        /// 查询对局记录
        /// </summary>
        /// <param name="callback">回调函数</param>
        public static void GetGameRecords(int pageIndex, int pageSize, Action<GetGameRecordResult> callback)
        {
            new Request("hall.gameHandler.getRecords")
                .Add("page", pageIndex)
                .Add("pageSize", pageSize)
                .Execute<GetGameRecordResult>(callback);
        }

        /// <summary>
        /// 获取公告列表
        /// </summary>
        /// <param name="callback">回调函数</param>
        public static void GetNews(Action<GetNewsResult> callback)
        {
            // -1 means nothing is cached. With a stored version of 3 and a settings NewsVersion of
            // 3, the cache is served without a request; with NewsVersion 4, news is fetched again.
            var version = PlayerPrefs.GetInt("News.Version", -1);
            var settings = AppContext.GetValue<GameSettings>("Game.Settings");
            // Without Game.Settings the cache is skipped and news is always fetched.
            if (settings != null)
            {
                if (version >= settings.NewsVersion)
                {
                    if (callback != null)
                    {
                        var json = PlayerPrefs.GetString("News.Data");
                        NewsInfo[] data = null;
                        // A blank cache yields a result with null data rather than an error.
                        if (!DataValidator.IsNullOrBlank(json))
                            data = JsonUtils.FromJson<NewsInfo[]>(json);
                        callback(new GetNewsResult(data));
                    }

                    // The request is skipped even when no callback was given.
                    return;
                }
            }

            new Request("hall.gameHandler.getNews")
                .Execute<GetNewsResult>(r => {
                    MainThreadHandler.InvokeOnMainThread(() => {
                        if (r.IsSuccess)
                        {
                            // The version is stored only when settings existed at call time;
                            // otherwise the stored version is left unchanged.
                            if (settings != null)
                                PlayerPrefs.SetInt("News.Version", settings.NewsVersion);
                            var json = string.Empty;
                            if (r.News != null)
                                json = JsonUtils.ToJson(r.News);
                            // An empty string is written when the response has no news, and the
                            // cache path reads that back as null data.
                            PlayerPrefs.SetString("News.Data", json);
                        }

                        if (callback != null)
                            callback(r);
                    });
                });
        }

        public static void GetMoreGames(Action<GetMoreGamesResult> callback)
        {
            new Request("hall.gameHandler.getGames")
                .Execute<GetMoreGamesResult>(callback);
        }

        public static void UpdateLocation(double lat, double lng, string address, Action<Response> callback = null)
        {
            new Request("hall.gameHandler.updateLocation")
                .Add("lat", lat)
                .Add("lng", lng)
                .Add("address", address)
                .Execute<Response>(callback);
        }

        /// <summary>
        /// The channel is sent as its integer value.
        /// </summary>
        public static void RechargeMoney(PaymentChannel channel, int amount, Action<PayResult> callback)
        {
            new Request("hall.payHandler.pay")
                .Add("channel", (int)channel)
                .Add("amount", amount)
                .Execute<PayResult>(callback);
        }

        public static void BuyLongdou(PaymentChannel channel, string id, Action<PayResult> callback)
        {
            new Request("hall.payHandler.buyLongdou")
                .Add("channel", (int)channel)
                .Add("id", id)
                .Execute<PayResult>(callback);
        }

        public static void BuyCard(int num, Action<Response> callback)
        {
            new Request("hall.gameHandler.buyCard")
                .Add("num", num)
                .Execute<Response>(callback);
        }

        public static void StartFreeMatching(string type)
        {
            // This code closes the loading window only on a join error or at the timeout below.
            var loading = WelvaBex.UI.Window.LoadingWindow.Show("正在为您匹配游戏......", null);
            // Rate 0 makes FreeMatchingJoin leave out the rate field.
            FreeMatchingJoin(type, 0, r =>
            {
                MainThreadHandler.InvokeOnMainThread(() => {
                    if (!r.IsSuccess)
                    {
                        loading.CloseWindow();
                        UIMessageBox.ShowMessageBox("错误", r.ErrorMessage);
                        return;
                    }

                    // A successful join does not end the wait. If the app is still in HallScene 10
                    // seconds later, the match is treated as failed and a retry button calls
                    // StartFreeMatching again with a new loading window. The timer is never
                    // cancelled, so the scene check is its only guard.
                    MainThreadHandler.StartNewCoroutine(Waitfor(10, () => {
                        if (AppContext.CurrentSceneName == "HallScene")
                        {
                            if (loading != null)
                                loading.CloseWindow();
                            UIMessageBox.ShowMessageBox("提示", "加入游戏失败", false, null, new MessageBoxButtonData("取消"),
                            new MessageBoxButtonData("重试", d => StartFreeMatching(type)));
                        }
                    }));
                });
            });
        }

        /// <summary>
        /// Coroutine that waits the given seconds of scaled game time, then invokes the callback if
        /// there is one.
        /// </summary>
        static System.Collections.IEnumerator Waitfor(int seconds, Action callback)
        {
            yield return new UnityEngine.WaitForSeconds(seconds);
            if (callback != null)
                callback();
        }

        public static void FreeMatchingJoin(string type, int rate, Action<Response> callback)
        {
            var request = new Request("hall.freeMatchingHandler.join");
            // type is left out when blank, and rate when zero or negative.
            if (!DataValidator.IsNullOrBlank(type))
                request.Add("type", type);
            if (rate > 0)
                request.Add("rate", rate);
            request.Execute<Response>(callback);
        }

        public static void FreeMatchingQuit(Action<Response> callback)
        {
            new Request("hall.freeMatchingHandler.quit")
                .Execute<Response>(callback);
        }

        public static void FreeMatchingContinue(string type, int rate, Action<Response> callback)
        {
            // Same optional fields as FreeMatchingJoin.
            var request = new Request("hall.freeMatchingHandler.continue");
            if (!DataValidator.IsNullOrBlank(type))
                request.Add("type", type);
            if (rate > 0)
                request.Add("rate", rate);
            request.Execute<Response>(callback);
        }

        public static void FreeMatchingLeave(Action<Response> callback)
        {
            new Request("hall.freeMatchingHandler.leave")
                .Execute<Response>(callback);
        }

        /// <summary>
        /// Sent without a callback; the whole dictionary is handed to Add.
        /// </summary>
        public static void PostLog(Dictionary<string, object> logs)
        {
            new Request("hall.gameHandler.log")
                .Add(logs)
                .Execute();
        }
    }
}
