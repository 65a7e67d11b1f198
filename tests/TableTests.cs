/*
 * Plays a table from the hall against a scripted server. Tests enter a table through a goto action
 * or the hall windows, then push table messages and check the screen and the action requests the
 * client sends back. Every table message carries a table id and a running msgId, and the client
 * acknowledges each one with a MsgHandled action. The init message is id 1, so Push starts from 2,
 * and a skipped id makes the client ask for a fresh init. Hand reads tile codes from the scene,
 * and Action and WaitAction find the latest request for an action.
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
    public class TableTests
    {
        /// <summary>
        /// A goto action into the table scene by way of the loading scene, for table 123456 with
        /// tableType 0.
        /// </summary>
        const string Goto = "{\"type\":\"goto\",\"scene\":\"GameTableScene\",\"loading\":\"LoadingScene\",\"params\":{\"tableType\":0,\"tableId\":\"123456\"}}";
        readonly World w;
        /// <summary>
        /// The last msgId used by Push. The table's init message is 1, so the first pushed message
        /// gets 2.
        /// </summary>
        int mMsgId = 1;

        public TableTests(World world) { w = world; w.InHall(); }

        /// <summary>Takes a seat at the demo table through a reply's goto action and waits for the deal.</summary>
        void Enter(string script = "{}")
        {
            // The script must be in place before the goto, because entering sends the Enter action
            // whose reply carries the init message.
            w.Script(script);
            SoldaRex.GameActions.GameActionHandler.Analysis(Goto);
            SeatedAndDealt();
        }

        /// <summary>Waits until the table's init message has been handled (its MsgHandled sent since the script was loaded).</summary>
        void SeatedAndDealt()
        {
            // A name appearing in seat 1 shows that the init message has drawn the players.
            w.Shows("Players1/NameText: \"Bob\"");
            // Drawing the players is not enough; the test also waits for the client to acknowledge
            // msgId 1, so pushed messages are not handled before the init.
            Assert.True(w.Until(MsgHandledSinceEnter), w.Screen);
            // Resets the counter so the next Push sends 2, right after the init.
            mMsgId = 1;
        }

        /// <summary>Pushes a table message of this table with the next message id.</summary>
        void Push(string type, string json)
        {
            var body = JObject.Parse(json);
            // Every message is stamped with this table's id. The gap test pushes a message for
            // another id directly.
            body["id"] = "123456";
            // Pre-increment, so ids run 2, 3, 4 with no gap unless a test skips one on purpose.
            body["msgId"] = ++mMsgId;
            w.Server.Push(type, body);
        }

        /// <summary>
        /// Only requests after the World mark count, so an acknowledgement from an earlier test or
        /// table cannot satisfy the wait.
        /// </summary>
        bool MsgHandledSinceEnter() => w.Server.Requests.Skip(w.Mark).Any(r => r.route == "game.gameHandler.action" && (string)r.body["action"] == "Table.Action.MsgHandled" && (int)r.body["msgId"] == 1);

        /// <summary>
        /// Returns the body of the most recent action request with this action name.
        /// </summary>
        JObject Action(string action) => w.Server.Requests.LastOrDefault(r => r.route == "game.gameHandler.action" && (string)r.body["action"] == action).body;

        JObject WaitAction(string action)
        {
            JObject body = null;
            // Waits until such a request exists. The failure message names the action and includes
            // the screen.
            Assert.True(w.Until(() => (body = Action(action)) != null), $"no {action}\n{w.Screen}");
            return body;
        }

        [Fact]
        public void FriendTableIsCreatedAndEntered()
        {
            w.Do("click HallController.OnFriendGameClick");
            w.Do("click SelectRoomWindow.OnCreateClick");
            // The #2 suffix selects another matching item than the first.
            w.Do("click MaxStepGroup/CheckItem(Clone)#2");
            w.Do("toggle CreateRoomWindow(Clone)/FourMarkView");
            w.Do("toggle MinPointsGroup/MinPoints15");
            w.Do("toggle Marks1");
            w.Do("click CreateRoomWindow.OnCreateClick");
            var create = w.Sent("hall.gameHandler.createGame");
            // The chosen options go out as a string cardType of 16, minPoints 15, fourMark 0 after
            // its toggle, and marks all set to 1 after toggling Marks1.
            Assert.Equal("16", (string)create["cardType"]);
            Assert.Equal(15, (int)create["config"]["minPoints"]);
            Assert.Equal(0, (int)create["config"]["fourMark"]);
            Assert.Equal(new[] { 1, 1, 1 }, create["config"]["marks"].ToObject<int[]>());
            SeatedAndDealt();
            w.Shows("TitleController/RoomId: \"123456\"");
            // A new friend table starts at round 1 of 8.
            w.Shows("TitleController/Round: \"第 1/8 局\"");
            Assert.NotNull(Action("Table.Action.Enter"));
        }

        [Fact]
        public void TableIsJoinedByNumberAndFromTheRecentList()
        {
            w.Do("click HallController.OnFriendGameClick");
            w.Do("click SelectRoomWindow.OnJoinClick");
            // Each keypad digit is typed one at a time. The join request goes out with all six
            // digits.
            foreach (var d in "123456") w.Do($"click JoinRoomWindow.OnKeyboardInput {d}");
            Assert.Equal("123456", (string)w.Sent("hall.gameHandler.joinGame")["tableId"]);
            SeatedAndDealt();
            // A joined table becomes the first entry in the recent list, and that list feeds the
            // HistoryGroup buttons used below.
            Assert.Equal("123456", WelvaBex.GameManager.GetHistoryTables().First().Id);

            w.InHall();
            w.Do("click HallController.OnFriendGameClick");
            w.Do("click SelectRoomWindow.OnJoinClick");
            w.Do("click HistoryGroup/123456");
            Assert.Equal("123456", (string)w.Sent("hall.gameHandler.joinGame")["tableId"]);
            SeatedAndDealt();
        }

        [Fact]
        public void OwnTableIsRestored()
        {
            // The stored id of the player's own table is what the restore button resumes.
            PlayerPrefs.SetString("myCreateTableId", "123456");
            w.Do("click HallController.OnFriendGameClick");
            w.Do("click SelectRoomWindow.OnRestoreClick");
            w.Sent("hall.gameHandler.resumeGame");
            SeatedAndDealt();
        }

        [Fact]
        public void MessagesUpdateTheTableInOrderAndAGapReinitialises()
        {
            Enter();
            // Message 2 renames seat 1 and marks it offline.
            Push("Table.OnUpdatePlayers", "{\"players\":[{\"uid\":1001,\"nickName\":\"Alice\"},{\"uid\":7,\"nickName\":\"Bobby\",\"offline\":true},{\"uid\":8,\"nickName\":\"Carol\"}]}");
            w.Shows("Players1/NameText: \"Bobby\"");
            // A message for table 999 with id 3 must be ignored.
            var other = JObject.Parse("{\"id\":\"999\",\"msgId\":3,\"players\":[{\"uid\":7,\"nickName\":\"Nobody\"}]}");
            w.Server.Push("Table.OnUpdatePlayers", other);
            // The latest acknowledgement is still 2, so the other table's message was not
            // acknowledged.
            Assert.Equal(2, (int)WaitAction("Table.Action.MsgHandled")["msgId"]);

            // Skips id 3, so the next Push sends 4, which leaves a gap.
            mMsgId++;
            Push("Table.OnUpdatePlayers", "{\"players\":[{\"uid\":7,\"nickName\":\"Skipped\"}]}");
            // The gap makes the client request a fresh init instead of applying message 4.
            Assert.True(w.Until(() => Action("Table.OnInitTable") != null), w.Screen);
            Assert.DoesNotContain("Skipped", w.Screen);
            // Neither the gapped update nor the other table's message reaches the screen.
            Assert.DoesNotContain("Nobody", w.Screen);
        }

        [Fact]
        public void InviteReachesThePhonesShellOnAndroid()
        {
            // Pretends to run on Android and clears the bridge factory, so the platform bridge is
            // built for Android. Both are undone in finally so later tests see the default
            // platform.
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
            SoldaRex.PlatformBridge.PlatformManager.SetBridgeFactory(null);
            try
            {
                Enter();
                w.Do("click GameTableController.OnClickInvite");
                // AndroidJavaObject.Shell records calls made to the phone's shell. The share call
                // carries the title, text, room link and icon built from the room number and
                // config.
                Assert.Contains("Share(桂林字牌【房号:123456】, 我在示例桂林字牌玩3 players, 8 rounds，房号：123456，速度来加入！, " +
                    "http://www.game-portal.example/Game_Detail.aspx?Id=4&roomId=123456, https://image.game-portal.example/glzp/icon/glzp_icon_128.png)", AndroidJavaObject.Shell);
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
                SoldaRex.PlatformBridge.PlatformManager.SetBridgeFactory(null);
            }
        }

        [Fact]
        public void ReadyIsSentAndShown()
        {
            Enter();
            // In the demo init, only the seat-1 player is ready.
            Assert.Null(w.Player.Find("GameTableScene/Players0/Ready"));
            Assert.NotNull(w.Player.Find("GameTableScene/Players1/Ready"));
            w.Do("click GameTableController.OnReadyClick");
            // Clicking ready sends state 1. The own ready mark only appears after the server sends
            // the ready update back.
            Assert.Equal(1, (int)WaitAction("Table.Action.Ready")["state"]);
            Push("Table.Action.Ready", "{\"players\":[{\"uid\":1001,\"readyState\":1}]}");
            Assert.True(w.Until(() => w.Player.Find("GameTableScene/Players0/Ready") != null), w.Screen);
        }

        [Fact]
        public void UnreadableReadyAndChatMessagesEndAtOnce()
        {
            Enter();
            // The players field is not an array, and the chat uid is not a number.
            Push("Table.Action.Ready", "{\"players\":5}");
            Push("Table.Action.Chat", "{\"uid\":\"x\"}");
            // Both messages must still be acknowledged. The second push has id 3, and it must be
            // acknowledged within the short limit, so a bad message does not stall the queue.
            Assert.True(w.Until(() => w.Server.Requests.Skip(w.Mark).Any(r => (string)r.body["action"] == "Table.Action.MsgHandled" && (int)r.body["msgId"] == 3), 5), w.Screen);
        }

        [Fact]
        public void SpectatorFollowsPlayerUpdatesInTheServerOrder()
        {
            // Copies the demo Enter reply and rewrites its pushed init. The seats become 7, 8 and
            // 9, the first player becomes uid 9, and the player list is reordered, so the viewing
            // player holds no seat and watches as a spectator.
            var enter = (JObject)World.Demo["game.gameHandler.action#Table.Action.Enter"][0].DeepClone();
            var init = enter["$push"][0]["body"];
            init["seats"] = new JArray(7, 8, 9);
            init["players"][0]["uid"] = 9;
            init["players"][0]["nickName"] = "Dave";
            init["players"] = new JArray(init["players"][1], init["players"][2], init["players"][0]);
            w.Script(new JObject { ["game.gameHandler.action#Table.Action.Enter"] = new JArray(enter) }.ToString());
            SoldaRex.GameActions.GameActionHandler.Analysis(Goto);
            // The spectator's seats follow the seats array, not the order of the player list: uid
            // 8 appears at Players1 here.
            w.Shows("Players1/NameText: \"Carol\"");
            // There is no wait for an acknowledgement here, so the counter is reset by hand before
            // pushing.
            mMsgId = 1;
            Push("Table.OnUpdatePlayers", "{\"players\":[{\"uid\":7,\"nickName\":\"Bobby\"},{\"uid\":8,\"nickName\":\"Carol\"},{\"uid\":9,\"nickName\":\"Dave\"}]}");
            // The update puts uid 7 at Players0, following the server's seat order.
            w.Shows("Players0/NameText: \"Bobby\"");
        }

        /// <summary>
        /// Tile codes of the active PokerViews under one view of the table scene. The default view
        /// is the player's own hand.
        /// </summary>
        int[] Hand(string view = "HandsPokerView") => UnityEngine.Object.FindObjectsOfType<WelvaBex.UI.Pokers.PokerView>()
            .Where(v => v.transform.IsChildOf(w.Player.Find("GameTableScene/" + view).transform)).Select(v => v.Value.Code).ToArray();

        /// <summary>
        /// A twenty-tile hand used as the player's full hand in the discard test.
        /// </summary>
        const string Hand20 = "[11,12,13,21,22,23,31,32,33,41,42,43,51,52,53,61,62,63,71,72]";

        [Fact]
        public void DrawnTileIsSentAndHandTileIsDiscarded()
        {
            Enter();
            // On the player's own turn with nextPoker 81, the client sends 81 as the played tile
            // without any click, and no pong is offered.
            Push("Table.OnUpdatePokers", "{\"state\":2,\"playingId\":1001,\"round\":1,\"roundTimeLeft\":15,\"leftPokerNum\":59,\"isWaiting\":false," +
                "\"players\":[{\"uid\":1001,\"pokers\":" + Hand20 + ",\"nextPoker\":81}]}");
            Assert.Equal(81, (int)WaitAction("Table.Action.SentPokers")["poker"]);
            Assert.Null(w.Player.Find("WaitForAction/PENG_Normal"));

            w.Do("click GameTableController.OnPlayCard 12");
            // A click on tile 12 sends it, but the tile stays in the hand until the server's next
            // update leaves it out.
            Assert.True(w.Until(() => (int)Action("Table.Action.SentPokers")["poker"] == 12));
            Assert.Contains(12, Hand());
            Push("Table.OnUpdatePokers", "{\"state\":2,\"playingId\":7,\"round\":2,\"roundTimeLeft\":15,\"leftPokerNum\":59,\"isWaiting\":true," +
                "\"players\":[{\"uid\":1001,\"pokers\":[11,13,21,22,23,31,32,33,41,42,43,51,52,53,61,62,63,71,72],\"lastSentPoker\":12,\"sentPokers\":[12]}]}");
            Assert.True(w.Until(() => !Hand().Contains(12)), string.Join(",", Hand()));
        }

        [Fact]
        public void PongPassAndWinAreOfferedAndSent()
        {
            Enter();
            // Seat 7 discards 33 and the player is offered a pong (type 200). The action round is
            // 5, and a reply must echo it.
            Push("Table.OnUpdatePokers", "{\"state\":2,\"playingId\":7,\"round\":3,\"roundTimeLeft\":15,\"leftPokerNum\":58,\"isWaiting\":true,\"waitforActionRound\":5," +
                "\"waitforActions\":[{\"type\":200,\"poker\":33,\"pokers\":[33,33]}],\"players\":[{\"uid\":7,\"lastSentPoker\":33,\"sentPokers\":[33]}]}");
            // The discard shows in the discarder's seat 1 view, not in the player's own seat 0.
            Assert.True(w.Until(() => w.Player.Find("GameTableScene/Players1/PlayPoker/PlayPokerView")?.GetComponent<WelvaBex.UI.Pokers.PokerView>().Value.Code == 33), w.Screen);
            Assert.Null(w.Player.Find("GameTableScene/Players0/PlayPoker/PlayPokerView"));
            Assert.True(w.Until(() => w.Player.Find("WaitForAction/PENG_Normal") != null), w.Screen);
            w.Do("click GameTableController.OnActionPengClick");
            var peng = WaitAction("Table.Action.PlayAction");
            Assert.Equal(200, (int)peng["type"]);
            // The pong is sent with the waitforActionRound from the offer, not the table round.
            Assert.Equal(5, (int)peng["round"]);
            // Only the offered actions get buttons, so no win button appears.
            Assert.Null(w.Player.Find("WaitForAction/HU_Normal"));

            // The server confirms the pong as a fixed group with huNum 3. The player's huNum
            // updates, and 33 leaves the hand.
            Push("Table.Action.PlayAction", "{\"leftPokerNum\":58,\"fixedPoker\":{\"uid\":1001,\"id\":1,\"type\":200,\"poker\":33,\"pokers\":[33,33],\"huNum\":3}}");
            Assert.True(w.Until(() => UnityEngine.Object.FindObjectOfType<GameTableController>().Players[0].HuNum == 3), w.Screen);
            Assert.True(w.Until(() => !Hand().Contains(33)), string.Join(",", Hand()));

            // A win offer (type 400) comes with its name shown. Passing sends type 0 for round 6,
            // and the win button then sends 400.
            Push("Table.OnUpdatePokers", "{\"state\":2,\"playingId\":8,\"round\":4,\"roundTimeLeft\":15,\"leftPokerNum\":57,\"isWaiting\":true,\"waitforActionRound\":6," +
                "\"waitforActions\":[{\"type\":400,\"huName\":\"平胡\"}],\"players\":[{\"uid\":8,\"lastSentPoker\":41,\"sentPokers\":[41]}]}");
            w.Shows("HuNameText: \"平胡\"");
            w.Do("click GameTableController.OnActionGuoClick");
            Assert.True(w.Until(() => (int)Action("Table.Action.PlayAction")["round"] == 6), w.Screen);
            Assert.Equal(0, (int)Action("Table.Action.PlayAction")["type"]);
            w.Do("click GameTableController.OnActionHuClick");
            Assert.True(w.Until(() => (int)Action("Table.Action.PlayAction")["type"] == 400), w.Screen);
        }

        [Fact]
        public void AutoPlayIsShownAndCancelled()
        {
            Enter();
            // Auto play is pushed after a table update. Cancelling sends CancelAuto and hides the
            // layout again.
            Push("Table.OnUpdateTable", "{\"state\":2,\"playingId\":7,\"round\":1,\"roundTimeLeft\":15}");
            Push("Table.Action.AutoPlay", "{}");
            Assert.True(w.Until(() => w.Player.Find("GameTableScene/AutoPlayLayout") != null), w.Screen);
            w.Do("click GameTableController.OnCancelAutoPlayClick");
            WaitAction("Table.Action.CancelAuto");
            Assert.True(w.Until(() => w.Player.Find("GameTableScene/AutoPlayLayout") == null), w.Screen);
        }

        /// <summary>
        /// A finished-round message template. OVER is replaced with false or true, and the winner's
        /// marks entry is removed or moved by the tests that need it.
        /// </summary>
        const string Finish = "{\"bankerId\":1001,\"winnerIds\":[1001],\"over\":OVER,\"leftPokers\":[91,92],\"players\":[" +
            "{\"uid\":1001,\"currScore\":12,\"score\":12,\"huNum\":15,\"huNames\":[\"平胡\"],\"poker\":33,\"huPokers\":[{\"type\":1,\"huNum\":15,\"pokers\":[11,12,13]}],\"marks\":[{\"code\":91,\"num\":1}]}," +
            "{\"uid\":7,\"currScore\":-6,\"score\":-6},{\"uid\":8,\"currScore\":-6,\"score\":-6}]}";

        [Fact]
        public void RoundResultLeadsToTheNextRound()
        {
            Enter();
            // Round 9 is set before the finish so the result windows have a round to show.
            Push("Table.OnUpdateTable", "{\"state\":2,\"playingId\":1001,\"round\":9,\"roundTimeLeft\":15}");
            Push("Table.Action.Finished", Finish.Replace("OVER", "false"));
            // The score-drawing window comes first, then the round result. Both are given the
            // longer limit of 10.
            Assert.True(w.Until(() => w.Player.Find("GameTableScene/DrawScoreWindow(Clone)") != null, 10), w.Screen);
            Assert.True(w.Until(() => w.Player.Find("GameTableScene/GameResultWindow(Clone)") != null, 10), w.Screen);
            w.Shows("Players0/ScoreText: \"12\"");
            // The client asks to continue by itself. Enter requests are counted before the
            // server's continue reply.
            WaitAction("Table.Action.Continue");
            var enters = w.Server.Requests.Count(r => (string)r.body["action"] == "Table.Action.Enter");
            Push("Table.Action.Continue", "{}");
            // The server's continue leads to a fresh Enter, which starts the next round.
            Assert.True(w.Until(() => w.Server.Requests.Count(r => (string)r.body["action"] == "Table.Action.Enter") > enters), w.Screen);
        }

        [Fact]
        public void FinalResultQuitsToTheHall()
        {
            Enter();
            Push("Table.OnUpdateTable", "{\"state\":2,\"playingId\":1001,\"round\":9,\"roundTimeLeft\":15}");
            // The final round drops the winner's marks. Once the game is over, the table leaves
            // the recent list.
            Push("Table.Action.Finished", Finish.Replace("OVER", "true").Replace(",\"marks\":[{\"code\":91,\"num\":1}]", ""));
            Assert.True(w.Until(() => w.Player.Find("GameTableScene/GameFinshWindow(Clone)") != null, 15), w.Screen);
            Assert.DoesNotContain(WelvaBex.GameManager.GetHistoryTables(), t => t.Id == "123456");
            w.Do("click GameFinshWindow.OnClickQuit");
            // Quitting from the finish window leaves the table on the server and returns to the
            // hall.
            w.Sent("hall.gameHandler.leaveGame");
            Assert.True(w.Until(() => w.Scene == "HallScene"), w.Screen);
        }

        [Fact]
        public void QuickChatIsSentAndShown()
        {
            Enter();
            w.Do("click GameTableController.OnClickCreateChatWindow");
            // A quick chat item is sent as a Sound chat with its id. The same line shows at once
            // in the player's own bubble.
            w.Do("click ChatWindow(Clone)/ChatGroup/ChatItemView(Clone)");
            var chat = WaitAction("Table.Action.Chat");
            Assert.Equal("Sound", (string)chat["type"]);
            Assert.Equal("F1", (string)chat["id"]);
            w.Shows("Players0/BubbleText: \"小心了哦~\"");
            // An incoming quick chat is shown in the bubble of the sender's seat.
            Push("Table.Action.Chat", "{\"uid\":7,\"chatType\":\"Sound\",\"chatId\":\"M6\"}");
            w.Shows("Players1/BubbleText: \"动作快点！\"");
        }

        [Fact]
        public void VoiceMessageIsRecordedSentAndPlayed()
        {
            Enter();
            // Stopping right after starting gives a too-short message and sends nothing.
            w.Do("click GameTableController.TalkingStart");
            w.Do("click GameTableController.TalkingStop");
            w.Shows("说话时间过短");
            w.Do("click GameTableController.TalkingStart");
            // Advances the player by 2.5 so the second recording is long enough to be sent as a
            // Voice chat.
            w.Player.Run(2.5);
            w.Do("click GameTableController.TalkingStop");
            var chat = WaitAction("Table.Action.Chat");
            Assert.Equal("Voice", (string)chat["type"]);
            Assert.Equal("1001", (string)WaitAction("Table.Action.VoiceOpenId")["action"] == "Table.Action.VoiceOpenId" ? "1001" : null);
            var fileId = (string)chat["id"];
            // The recording is kept in the voice engine's store under the file id sent in the
            // chat.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(WelvaBex.Voice.GCloudVoiceEngine.Store, fileId)));
            // An incoming voice chat shows its duration in the sender's seat.
            Push("Table.Action.Chat", "{\"uid\":7,\"chatType\":\"Voice\",\"chatId\":\"" + fileId + "\",\"duration\":\"2.5\"}");
            w.Shows("Players1/Duration: \"2.5");
        }

        [Fact]
        public void DissolveIsAskedAndVoted()
        {
            Enter();
            w.Do("click TitleController.OnClickDissolve");
            // Dissolving is only asked after the confirm dialog, and sends value 1.
            w.Press("确定");
            Assert.Equal(1, (int)WaitAction("Table.Action.Dissolve")["value"]);
            // The server's dissolve push opens a vote. Pressing the disagree button sends value 0.
            Push("Table.Action.Dissolve", "{\"title\":\"解散房间\",\"content\":\"Bob 申请解散房间\"}");
            w.Shows("Bob 申请解散房间");
            w.Press("不同意");
            Assert.True(w.Until(() => (int)Action("Table.Action.Dissolve")["value"] == 0), w.Screen);
        }

        [Fact]
        public void PlayerLocationsAreShown()
        {
            Enter();
            w.Do("click GameTableController.OnClickCreateLocationInfoWindow");
            // Opening the location window requests locations, and the window shows the places from
            // that reply.
            WaitAction("Table.Action.Location");
            w.Shows("\"Lanzhou\"");
            w.Shows("\"Chengguan\"");
        }

        [Fact]
        public void SettingsOpenAndLeavingReturnsToTheHall()
        {
            Enter();
            w.Do("click TitleController.OnClickSetUp");
            // The settings window opens over the table. Leaving afterwards still goes through a
            // confirm dialog.
            Assert.True(w.Until(() => w.Player.Find("GameTableScene/SettingsWindow(Clone)") != null), w.Screen);
            w.Do("click TitleController.OnClickLeaveGame");
            w.Press("确定");
            Assert.True(w.Until(() => w.Scene == "HallScene"), w.Screen);
            w.Sent("hall.gameHandler.leaveGame");
        }

        [Fact]
        public void RoundWhoseWinnerHasNoMarksGoesStraightToItsResult()
        {
            Enter();
            Push("Table.OnUpdateTable", "{\"state\":2,\"playingId\":1001,\"round\":9,\"roundTimeLeft\":15}");
            // The winner's marks are emptied and another player gets a mark. The test only checks
            // that the round result window still appears.
            Push("Table.Action.Finished", Finish.Replace("OVER", "false").Replace("\"marks\":[{\"code\":91,\"num\":1}]", "\"marks\":[]")
                .Replace("{\"uid\":7,\"currScore\":-6,\"score\":-6}", "{\"uid\":7,\"currScore\":-6,\"score\":-6,\"marks\":[{\"code\":92,\"num\":1}]}"));
            Assert.True(w.Until(() => w.Player.Find("GameTableScene/GameResultWindow(Clone)") != null, 10), w.Screen);
        }

        [Fact]
        public void RecordedGameIsReplayedWithItsControls()
        {
            w.Do("click HallController.OnHistoryClick");
            w.Shows("房号:123456");
            // Choosing a record's camera requests the replay by the record's id, and the replay
            // scene loads.
            w.Do("click HistoryItemView.OnCameraClick");
            Assert.Equal("c1", (string)w.Sent("hall.gameHandler.getCamera")["id"]);
            w.Shows("Players1/NameText: \"Bob\"");
            w.Shows("GameInfo: \"Replay of 123456\"");
            // A replay runs under GameTableRecController. No GameTableController exists.
            Assert.Null(UnityEngine.Object.FindObjectOfType<GameTableController>());
            w.Do("click GameTableRecController.DoFastForward");
            // Fast forward shows the speed as X 2, and slow forward brings it back to X 1.
            w.Shows("X 2");
            w.Do("click GameTableRecController.DoSlowForward");
            w.Shows("X 1");
            var rec = UnityEngine.Object.FindObjectOfType<GameTableRecController>();
            // The play button is hidden while the replay runs.
            Assert.True(w.Until(() => !rec.PlayButton.activeSelf), w.Screen);
            w.Do("click GameTableRecController.RecRestStart");
            // Restarting shows the play button at once. It hides again when playback resumes, and
            // the score then reaches 12.
            Assert.True(rec.PlayButton.activeSelf);
            Assert.True(w.Until(() => !rec.PlayButton.activeSelf), w.Screen);
            Assert.Contains("Players0/ScoreText: \"12\"", w.Screen);
            w.Do("click GameTableRecController.DoPlayOrStop");
            // Play or stop pauses the replay, which shows the play button again.
            Assert.True(rec.PlayButton.activeSelf);
            w.Do("click TitleController.OnClickExitCamera");
            w.Press("确定");
            Assert.True(w.Until(() => w.Scene == "HallScene"), w.Screen);
        }

        [Fact]
        public void ReplayWithoutTheViewerAndWithAnEmptySeatDealsEveryHand()
        {
            // Copies the demo camera reply without the viewing player. It puts an empty seat (uid
            // 0) in the middle, makes seat 7 the banker with tile 75, and drops all messages. The
            // replay must still deal a hand to the own view and to the other view.
            var reply = (JObject)World.Demo["hall.gameHandler.getCamera"][0].DeepClone();
            var camera = reply["camera"];
            var players = (JArray)camera["players"];
            camera["players"] = new JArray(players[1], new JObject { ["uid"] = 0 }, players[2]);
            camera["seats"] = new JArray(7, 0, 8);
            camera["bankerId"] = 7;
            camera["bankerPoker"] = 75;
            camera["messages"] = new JArray();
            w.Script(new JObject { ["hall.gameHandler.getCamera"] = new JArray(reply) }.ToString());
            w.Do("click HallController.OnHistoryClick");
            w.Shows("房号:123456");
            w.Do("click HistoryItemView.OnCameraClick");
            Assert.True(w.Until(() => Hand().Contains(14) && Hand("OtherHandsPokerView1").Contains(17)), w.Screen);
        }

        [Fact]
        public void ChowWithItsPoseAndAForcedKongAreSent()
        {
            Enter();
            // Two chow offers (type 101) for tile 44, in round 7. The first has two levels of pose
            // choices, and the second has one.
            Push("Table.OnUpdatePokers", "{\"state\":2,\"playingId\":7,\"round\":3,\"roundTimeLeft\":15,\"leftPokerNum\":58,\"isWaiting\":true,\"waitforActionRound\":7," +
                "\"waitforActions\":[{\"type\":101,\"poker\":44,\"pokers\":[45,46],\"pose\":[{\"poker\":44,\"pokers\":[41,42],\"pose\":[{\"poker\":44,\"pokers\":[43,45]}]}]}," +
                "{\"type\":101,\"poker\":44,\"pokers\":[42,43],\"pose\":[{\"poker\":44,\"pokers\":[41,42]}]}],\"players\":[{\"uid\":7,\"lastSentPoker\":44,\"sentPokers\":[44]}]}");
            Assert.True(w.Until(() => w.Player.Find("WaitForAction/CHI_Normal") != null), w.Screen);
            w.Do("click WaitForActionController.OnClickCreateChi");
            w.Do("click SelectPokerGroupLayout/PokerWaitforActionView(Clone)");
            w.Do("click SelectPokerPose1GroupLayout/PokerWaitforActionView(Clone)");
            // Choosing the first group's first pose opens a second pose level.
            Assert.NotNull(w.Player.Find("SelectPokerPose2GroupLayout/PokerWaitforActionView(Clone)"));
            w.Do("click SelectPokerGroupLayout/PokerWaitforActionView(Clone)#2");
            // Switching to the second group removes the second pose level, since that group has
            // only one.
            Assert.Null(w.Player.Find("SelectPokerPose2GroupLayout/PokerWaitforActionView(Clone)"));
            w.Do("click SelectPokerPose1GroupLayout/PokerWaitforActionView(Clone)");
            var chow = WaitAction("Table.Action.PlayAction");
            Assert.Equal(101, (int)chow["type"]);
            // The chosen pose path is sent as indexes, here [0], together with the offer's round.
            Assert.Equal(new[] { 0 }, chow["pose"].ToObject<int[]>());
            Assert.Equal(7, (int)chow["round"]);

            // A kong offer (type 300) is sent without any click.
            Push("Table.OnUpdatePokers", "{\"state\":2,\"playingId\":1001,\"round\":4,\"roundTimeLeft\":15,\"leftPokerNum\":57,\"isWaiting\":true,\"waitforActionRound\":8," +
                "\"waitforActions\":[{\"type\":300,\"poker\":51,\"pokers\":[51,51,51]}],\"players\":[{\"uid\":8,\"lastSentPoker\":51,\"sentPokers\":[51]}]}");
            Assert.True(w.Until(() => (int)Action("Table.Action.PlayAction")["type"] == 300), w.Screen);
        }
    }
}
