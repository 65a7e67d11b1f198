/*
 * Drives the hall's arena and free-matching flows through the player, then checks what the screen
 * shows and which requests were sent. Most clicks name a component class and a public method, and
 * pushes on arena and table routes carry arenaId 3 to match the opened room. OpenDailyCup opens
 * the first arena's room from the hall list. PlayARound scripts the table-enter reply with a
 * chosen table type, jumps to the table through a goto action and finishes one round, which lets
 * the follow-up pushes be sent.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaRex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Player")]
    public class ArenaTests
    {
        readonly World w;
        public ArenaTests(World world) { w = world; w.InHall(); }

        void OpenDailyCup()
        {
            // When no object has this path, the player invokes the named public method on the
            // first live, enabled component of that class.
            w.Do("click HallController.OnAreaGameClick");
            w.Shows("ArenaItem(Clone)/TitleView: \"Daily Cup\"");
            w.Do("click ArenaItemView.OnClick");
            // Clicking the first list item asks for arena 3's entry.
            Assert.Equal(3, (int)w.Sent("hall.arenaHandler.entry")["arenaId"]);
            w.Shows("ArenaRoomWindow(Clone)/OpenTimeView: \"Every day 20:00\"");
        }

        [Fact]
        public void ArenaListHasTypeTabsFromTheHallAndFromAnAction()
        {
            w.Do("click HallController.OnAreaGameClick");
            w.Shows("ArenaItem(Clone)/TitleView: \"Daily Cup\"");
            // The #2 suffix picks the second object whose path ends this way, that is, the second
            // type tab.
            w.Do("click ArenaTypeGroup/ArenaTypeItem(Clone)#2");
            w.Shows("ArenaItem(Clone)/TitleView: \"Weekly Cup\"");
            // Exactly one Text on screen ends with this value after switching tabs.
            Assert.Single(w.Screen.Split('\n'), l => l.EndsWith("Text: \"weekly\""));
            // Two tabs clicked within a frame: only the last one's list is built.
            var tabs = UnityEngine.Object.FindObjectsOfType<WelvaBex.UI.Window.ArenaTypeItemView>();
            tabs[0].OnClick();
            tabs[1].OnClick();
            // One second of frames lets the list build before its titles are counted.
            w.Player.Run(1);
            Assert.Single(w.Screen.Split('\n'), l => l.Contains("ArenaItem(Clone)/TitleView"));

            w.InHall();
            // With the hall reset, an arenaGame action with arenaType daily opens the list on that
            // type.
            SoldaRex.GameActions.GameActionHandler.Analysis("{\"type\":\"arenaGame\",\"arenaType\":\"daily\"}");
            w.Shows("ArenaItem(Clone)/TitleView: \"Daily Cup\"");
        }

        [Fact]
        public void SignedUpArenaCanBeRejoined()
        {
            // A canComeback reply with can true and an arena id makes the area button offer a
            // rejoin instead of the list. Confirming it sends comeback for that id.
            w.Script("{\"hall.arenaHandler.canComeback\":[{\"code\":200,\"can\":true,\"arenaId\":3}]}");
            w.Do("click HallController.OnAreaGameClick");
            w.Shows("您当前已经成功报名，是否要重回到游戏中？");
            w.Press("确定");
            Assert.Equal(3, (int)w.Sent("hall.arenaHandler.comeback")["arenaId"]);
        }

        [Fact]
        public void ArenaRoomSignsUpWithdrawsShowsRulesFollowsPushesAndLeaves()
        {
            OpenDailyCup();
            w.Shows("PrizeViews0/PrizeView: \"100 Longdou\"");
            w.Do("click ArenaRoomWindow.OnJoinClick");
            w.Sent("hall.arenaHandler.join");
            // Once join is sent, the room shows its quit button, and the next click uses that
            // button to withdraw.
            w.Shows("ArenaRoomWindow(Clone)/BtnQuit [button]");
            w.Do("click ArenaRoomWindow.OnQuitClick");
            w.Sent("hall.arenaHandler.quit");
            w.Do("click ArenaRoomWindow.OnIntroClick");
            w.Shows("Arena rules");

            // The count push and the champions push both change what the open room shows.
            w.Server.Push("arena.count", JObject.Parse("{\"arenaId\":3,\"onlineText\":\"31 online\"}"));
            w.Shows("OnlineNumView: \"31 online\"");
            w.Server.Push("arena.indexChampions", JArray.Parse("[{\"id\":2,\"arenaId\":3,\"rank\":1,\"uid\":9,\"nickName\":\"Dave\",\"dateTime\":\"2026-12-02\"}]"));
            w.Shows("\"Dave\"");

            // OnWindowHidden is invoked directly, and the room then sends leave with its arena id.
            w.Do("click ArenaRoomWindow.OnWindowHidden");
            Assert.Equal(3, (int)w.Sent("hall.arenaHandler.leave")["arenaId"]);
        }

        [Fact]
        public void StartedArenaIsEnteredAndAFailedEntryIsRetried()
        {
            // This entry reply, with state 3, replaces the demo one for the room opened below.
            w.Script("{\"hall.arenaHandler.entry\":[{\"code\":200,\"state\":3,\"openTimeText\":\"Every day 20:00\",\"onlineText\":\"30 online\"}]}");
            OpenDailyCup();
            w.Do("click ArenaRoomWindow.OnEntryClick");
            w.Sent("hall.arenaHandler.join");
            w.Server.Push("arena.msg.waiting", JObject.Parse("{\"arenaId\":3,\"text\":\"正在等待开赛\"}"));
            w.Shows("正在等待开赛");
            // The join-error push carries table id 777, and pressing the button sends joinGame
            // with that id.
            w.Server.Push("arena.joinTable.error", JObject.Parse("{\"arenaId\":3,\"text\":\"进入失败\",\"tableId\":\"777\"}"));
            w.Shows("进入失败");
            w.Press("重试");
            Assert.Equal("777", (string)w.Sent("hall.gameHandler.joinGame")["tableId"]);
        }

        [Fact]
        public void HallChampionsFollowPushesAndShowDetails()
        {
            // The hall's champion list shows the name from each arena.indexChampions push, and
            // clicking an item opens ChampionInfoWindow under HallScene.
            w.Shows("Group/ChampionItem(Clone)/NickNameView: \"Bob\"");
            w.Server.Push("arena.indexChampions", JArray.Parse("[{\"id\":3,\"arenaId\":4,\"arenaName\":\"Weekly Cup\",\"rank\":1,\"uid\":9,\"nickName\":\"Erin\",\"dateTime\":\"2026-12-03\"}]"));
            w.Shows("Group/ChampionItem(Clone)/NickNameView: \"Erin\"");
            w.Do("click ChampionItemView.OnClickShowMoreInfo");
            Assert.True(w.Until(() => w.Player.Find("HallScene/ChampionInfoWindow(Clone)") != null), w.Screen);

            // A push before the hall's first fetch has succeeded.
            w.Script("{\"hall.gameHandler.getIndexChampions\":[{\"code\":500,\"errMsg\":\"busy\"}]}");
            // The wait confirms the failing fetch was sent. Run(1) then lets the failure be
            // handled before the push, which must still fill the list.
            AppContext.LoadScene("HallScene");
            Assert.True(w.Until(() => w.Server.Requests.Skip(w.Mark).Any(r => r.route == "hall.gameHandler.getIndexChampions")), w.Screen);
            w.Player.Run(1);
            w.Server.Push("arena.indexChampions", JArray.Parse("[{\"id\":4,\"arenaId\":4,\"arenaName\":\"Weekly Cup\",\"rank\":1,\"uid\":10,\"nickName\":\"Frank\",\"dateTime\":\"2026-12-04\"}]"));
            w.Shows("Group/ChampionItem(Clone)/NickNameView: \"Frank\"");
        }

        [Fact]
        public void ArenaRoomTakesNoPushesBeforeItsEntryAnswers()
        {
            var errors = new System.Collections.Generic.List<string>();
            // Only exception-level log messages are collected. Pushes for arena 3 that arrive
            // after a failed entry must log none.
            Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text); };
            w.Script("{\"hall.arenaHandler.entry\":[{\"code\":500,\"errMsg\":\"closed\"}]}");
            Application.logMessageReceived += onLog;
            try
            {
                w.Do("click HallController.OnAreaGameClick");
                w.Shows("ArenaItem(Clone)/TitleView: \"Daily Cup\"");
                w.Do("click ArenaItemView.OnClick");
                w.Shows("closed");
                w.Server.Push("arena.count", JObject.Parse("{\"arenaId\":3,\"onlineText\":\"31 online\"}"));
                w.Server.Push("arena.indexChampions", JArray.Parse("[{\"id\":2,\"arenaId\":3,\"rank\":1,\"uid\":9,\"nickName\":\"Dave\",\"dateTime\":\"2026-12-02\"}]"));
                w.Player.Run(1);
            }
            finally { Application.logMessageReceived -= onLog; }
            // The listener is removed in finally, before this check, so a failing assertion does
            // not leave it on Application.
            Assert.Empty(errors);
        }

        [Fact]
        public void PartnerArenaOpensAfterAJoinReplyWithCode201()
        {
            // A joinGame reply with code 201 carries an arena rather than a table. The test
            // expects a partner arena window whose join and quit go to arena2Handler with the
            // reply's arena and table ids.
            w.Script("{\"hall.gameHandler.joinGame\":[{\"code\":201,\"arenaId\":\"s1\",\"arenaName\":\"Partner Cup\",\"state\":1,\"tableId\":\"654321\",\"roomId\":\"r1\"}]}");
            w.Do("click HallController.OnFriendGameClick");
            w.Do("click SelectRoomWindow.OnJoinClick");
            // Each digit is one click carrying one argument. The player converts that text to the
            // handler's parameter type, or calls the type's int constructor.
            foreach (var d in "654321") w.Do($"click JoinRoomWindow.OnKeyboardInput {d}");
            w.Shows("Partner Cup");
            w.Do("click SellerArenaWindow.OnJoinClick");
            var join = w.Sent("hall.arena2Handler.join");
            Assert.Equal("s1", (string)join["arenaId"]);
            Assert.Equal("654321", (string)join["tableId"]);
            w.Do("click SellerArenaWindow.OnQuitClick");
            w.Sent("hall.arena2Handler.quit");
        }

        /// <summary>Sits at an arena or free-matching table of the given type and finishes its round.</summary>
        void PlayARound(int tableType)
        {
            // DeepClone keeps World.Demo unchanged. PlayARound(3), for example, scripts an enter
            // reply whose pushed Table.OnInitTable body has type 3.
            var init = (JObject)World.Demo["game.gameHandler.action#Table.Action.Enter"][0]["$push"][0]["body"].DeepClone();
            init["type"] = tableType;
            var enter = new JObject { ["code"] = 200, ["$push"] = new JArray(new JObject { ["route"] = "Table.OnInitTable", ["body"] = init }) };
            w.Script(new JObject { ["game.gameHandler.action#Table.Action.Enter"] = new JArray(enter) }.ToString());
            SoldaRex.GameActions.GameActionHandler.Analysis("{\"type\":\"goto\",\"scene\":\"GameTableScene\",\"loading\":\"LoadingScene\",\"params\":{\"tableType\":" + tableType + ",\"arenaId\":3,\"tableId\":\"123456\"}}");
            w.Shows("Players1/NameText: \"Bob\"");
            // The test waits for the client to report a handled message. It then pushes a table
            // update with msgId 2 and a finished round with msgId 3.
            Assert.True(w.Until(() => w.Server.Requests.Skip(w.Mark).Any(r => (string)r.body["action"] == "Table.Action.MsgHandled")), w.Screen);
            w.Server.Push("Table.OnUpdateTable", JObject.Parse("{\"id\":\"123456\",\"msgId\":2,\"state\":2,\"playingId\":1001,\"round\":9,\"roundTimeLeft\":15}"));
            w.Server.Push("Table.Action.Finished", JObject.Parse("{\"id\":\"123456\",\"msgId\":3,\"bankerId\":1001,\"winnerIds\":[],\"over\":false,\"players\":[{\"uid\":1001,\"score\":1},{\"uid\":7},{\"uid\":8}]}"));
        }

        [Fact]
        public void ArenaTableFollowsPromotionProgressAndContinues()
        {
            // The arena tests play with table type 3, and the free-matching test plays with 1.
            PlayARound(3);
            w.Server.Push("arena.msg.awaiting", JObject.Parse("{\"arenaId\":3,\"text\":\"请等待其他桌结束\",\"waitRankText\":\"当前排名 2\",\"round\":1,\"scores\":[{\"uid\":1001,\"nickName\":\"Alice\",\"score\":12},{\"uid\":7,\"nickName\":\"Bob\",\"score\":-3}]}"));
            w.Shows("请等待其他桌结束");
            w.Shows("RankViews1/NickNameView: \"Bob\"");
            // Fewer players, and a score of the other sign: each slot shows one score at most.
            w.Server.Push("arena.msg.awaiting", JObject.Parse("{\"arenaId\":3,\"text\":\"请等待其他桌结束\",\"round\":1,\"scores\":[{\"uid\":1001,\"nickName\":\"Alice\",\"score\":-5}]}"));
            // Slot 0 goes from a score of 12 to -5, so it gains LoseScoreView and loses
            // WinScoreView. Slot 1 had -3 and now has no player, so it shows no score.
            Assert.True(w.Until(() => w.Player.Find("RankViews0/LoseScoreView") != null), w.Screen);
            Assert.Null(w.Player.Find("RankViews0/WinScoreView"));
            Assert.Null(w.Player.Find("RankViews1/LoseScoreView"));
            w.Server.Push("arena.msg.promoted", JObject.Parse("{\"arenaId\":3,\"text\":\"恭喜晋级下一轮\"}"));
            w.Shows("恭喜晋级下一轮");
            w.Server.Push("arena.msg.eliminated", JObject.Parse("{\"arenaId\":3,\"text\":\"很遗憾，您已被淘汰\"}"));
            w.Shows("很遗憾，您已被淘汰");
            // After elimination, continue sends arena 3. A count push then fills the continue
            // window, and its back button sends quit and returns to the hall.
            w.Do("click ArenaEliminatedView.OnContinueClick");
            Assert.Equal(3, (int)w.Sent("hall.arenaHandler.continue")["arenaId"]);
            w.Server.Push("arena.count", JObject.Parse("{\"arenaId\":3,\"onlineText\":\"18\"}"));
            w.Shows("当前已报名人数：18");
            w.Do("click ArenaContinueWindow.OnBackClick");
            Assert.Equal(3, (int)w.Sent("hall.arenaHandler.quit")["arenaId"]);
            Assert.True(w.Until(() => w.Scene == "HallScene"), w.Screen);
        }

        [Fact]
        public void ArenaPrizeIsShownAndWaitingTimesOut()
        {
            PlayARound(3);
            w.Server.Push("arena.msg.awaiting", JObject.Parse("{\"arenaId\":3,\"text\":\"请等待其他桌结束\",\"round\":3}"));
            // An awaiting push for round 3 followed by a prize push shows the prize name.
            w.Server.Push("arena.msg.prize", JObject.Parse("{\"arenaId\":3,\"rank\":1,\"rankText\":\"冠军\",\"prizeName\":\"100 Longdou\"}"));
            w.Shows("100 Longdou");

            w.InHall();
            PlayARound(3);
            // The second round gets no follow-up push, so the timeout message is given the longer
            // limit of 25 seconds.
            w.Shows("等待超时，请重新进入比赛", 25);
        }

        [Fact]
        public void FreeMatchingStartsFromTheHallAndFromAnActionWithItsFailTimer()
        {
            w.Do("click HallController.OnQuicStartClick");
            // The argument GuiLin is passed to the handler and sent as the join type. The fail
            // message is expected within 15 seconds and is then cancelled.
            w.Do("click SelectFreeMatchingWindow.OnQuicStartClick GuiLin");
            Assert.Equal("GuiLin", (string)w.Sent("hall.freeMatchingHandler.join")["type"]);
            w.Shows("加入游戏失败", 15);
            w.Press("取消");

            w.Load(World.Demo);
            // After the demo script is reloaded, a freeMatchingGame action joins with the action's
            // gameType.
            SoldaRex.GameActions.GameActionHandler.Analysis("{\"type\":\"freeMatchingGame\",\"gameType\":\"ShuangWang\"}");
            Assert.Equal("ShuangWang", (string)w.Sent("hall.freeMatchingHandler.join")["type"]);
        }

        [Fact]
        public void NextFreeMatchingGameFollowsTheResultAndCanBeLeft()
        {
            PlayARound(1);
            // After a free-matching round the result window opens. Going on sends continue for
            // GuiLin, and backing out sends leave and returns to the hall.
            Assert.True(w.Until(() => w.Player.Find("GameTableScene/GameResultWindow(Clone)") != null), w.Screen);
            w.Do("click GameResultWindow.OnClickGoOn");
            Assert.Equal("GuiLin", (string)w.Sent("hall.freeMatchingHandler.continue")["type"]);
            w.Do("click FreeMatchingContinueWindow.OnBackClick");
            w.Sent("hall.freeMatchingHandler.leave");
            Assert.True(w.Until(() => w.Scene == "HallScene"), w.Screen);
        }
    }
}
