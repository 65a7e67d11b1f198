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
            w.Do("click HallController.OnAreaGameClick");
            w.Shows("ArenaItem(Clone)/TitleView: \"Daily Cup\"");
            w.Do("click ArenaItemView.OnClick");
            Assert.Equal(3, (int)w.Sent("hall.arenaHandler.entry")["arenaId"]);
            w.Shows("ArenaRoomWindow(Clone)/OpenTimeView: \"Every day 20:00\"");
        }

        [Fact]
        public void ArenaListHasTypeTabsFromTheHallAndFromAnAction()
        {
            w.Do("click HallController.OnAreaGameClick");
            w.Shows("ArenaItem(Clone)/TitleView: \"Daily Cup\"");
            w.Do("click ArenaTypeGroup/ArenaTypeItem(Clone)#2");
            w.Shows("ArenaItem(Clone)/TitleView: \"Weekly Cup\"");

            w.InHall();
            SoldaRex.GameActions.GameActionHandler.Analysis("{\"type\":\"arenaGame\",\"arenaType\":\"daily\"}");
            w.Shows("ArenaItem(Clone)/TitleView: \"Daily Cup\"");
        }

        [Fact]
        public void SignedUpArenaCanBeRejoined()
        {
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
            w.Shows("ArenaRoomWindow(Clone)/BtnQuit [button]");
            w.Do("click ArenaRoomWindow.OnQuitClick");
            w.Sent("hall.arenaHandler.quit");
            w.Do("click ArenaRoomWindow.OnIntroClick");
            w.Shows("Arena rules");

            w.Server.Push("arena.count", JObject.Parse("{\"arenaId\":3,\"onlineText\":\"31 online\"}"));
            w.Shows("OnlineNumView: \"31 online\"");
            w.Server.Push("arena.indexChampions", JArray.Parse("[{\"id\":2,\"arenaId\":3,\"rank\":1,\"uid\":9,\"nickName\":\"Dave\",\"dateTime\":\"2026-12-02\"}]"));
            w.Shows("\"Dave\"");

            w.Do("click ArenaRoomWindow.OnWindowHidden");
            Assert.Equal(3, (int)w.Sent("hall.arenaHandler.leave")["arenaId"]);
        }

        [Fact]
        public void StartedArenaIsEnteredAndAFailedEntryIsRetried()
        {
            w.Script("{\"hall.arenaHandler.entry\":[{\"code\":200,\"state\":3,\"openTimeText\":\"Every day 20:00\",\"onlineText\":\"30 online\"}]}");
            OpenDailyCup();
            w.Do("click ArenaRoomWindow.OnEntryClick");
            w.Sent("hall.arenaHandler.join");
            w.Server.Push("arena.msg.waiting", JObject.Parse("{\"arenaId\":3,\"text\":\"正在等待开赛\"}"));
            w.Shows("正在等待开赛");
            w.Server.Push("arena.joinTable.error", JObject.Parse("{\"arenaId\":3,\"text\":\"进入失败\",\"tableId\":\"777\"}"));
            w.Shows("进入失败");
            w.Press("重试");
            Assert.Equal("777", (string)w.Sent("hall.gameHandler.joinGame")["tableId"]);
        }

        [Fact]
        public void HallChampionsFollowPushesAndShowDetails()
        {
            w.Shows("Group/ChampionItem(Clone)/NickNameView: \"Bob\"");
            w.Server.Push("arena.indexChampions", JArray.Parse("[{\"id\":3,\"arenaId\":4,\"arenaName\":\"Weekly Cup\",\"rank\":1,\"uid\":9,\"nickName\":\"Erin\",\"dateTime\":\"2026-12-03\"}]"));
            w.Shows("Group/ChampionItem(Clone)/NickNameView: \"Erin\"");
            w.Do("click ChampionItemView.OnClickShowMoreInfo");
            Assert.True(w.Until(() => w.Player.Find("HallScene/ChampionInfoWindow(Clone)") != null), w.Screen);
        }

        [Fact]
        public void PartnerArenaOpensAfterAJoinReplyWithCode201()
        {
            w.Script("{\"hall.gameHandler.joinGame\":[{\"code\":201,\"arenaId\":\"s1\",\"arenaName\":\"Partner Cup\",\"state\":1,\"tableId\":\"654321\",\"roomId\":\"r1\"}]}");
            w.Do("click HallController.OnFriendGameClick");
            w.Do("click SelectRoomWindow.OnJoinClick");
            foreach (var d in "654321") w.Do($"click JoinRoomWindow.OnKeyboardInput {d}");
            w.Shows("Partner Cup");
            w.Do("click SellerArenaWindow.OnJoinClick");
            var join = w.Sent("hall.arena2Handler.join");
            Assert.Equal("s1", (string)join["arenaId"]);
            Assert.Equal("654321", (string)join["tableId"]);
            w.Do("click SellerArenaWindow.OnQuitClick");
            w.Sent("hall.arena2Handler.quit");
        }
    }
}
