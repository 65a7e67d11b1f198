/*
 * Drives the hall scene through the shared World helper, the way a user would. Each test clicks
 * named views or handler methods, types into inputs and presses dialog buttons. It then checks two
 * things: the text on screen, through Shows, and the bodies of the requests the scripted server
 * received, through Sent. The constructor puts the player in the hall before every test, so each
 * test starts from the hall even after an earlier test changed scenes. Tests that leave the app,
 * such as pay or download links, catch the opened URL with OpenUrlAfter. Settings and PlayerPrefs
 * keys are set or cleared inside the test that depends on them.
 */
using System;
using System.Linq;
using SoldaRex;
using UnityEngine;
using WelvaBex;
using Xunit;

namespace Game.Tests
{
    [Collection("Player")]
    public class HallTests
    {
        readonly World w;
        /// <summary>
        /// Tests in the Player collection share one World. Calling InHall here resets the scene for
        /// each test.
        /// </summary>
        public HallTests(World world) { w = world; w.InHall(); }

        /// <summary>
        /// Runs an action and returns the first URL the app opens afterwards. The handler is
        /// attached before the action so an immediate open is not missed. It is removed in finally,
        /// so a failed wait does not leave it attached for later tests.
        /// </summary>
        string OpenUrlAfter(Action act)
        {
            string url = null;
            Action<string> onUrl = u => url = u;
            Application.urlOpened += onUrl;
            // If Until gives up, url stays null and the caller's equality assert fails with a null
            // value.
            try { act(); w.Until(() => url != null); }
            finally { Application.urlOpened -= onUrl; }
            return url;
        }

        [Fact]
        public void HomeShowsThePlayerNoticeAndChampions()
        {
            w.Shows("PlayerInfoView/NickNameView: \"Alice\"");
            w.Shows("PlayerMoneyView/LongdouView: \"7\"");
            w.Shows("NoticeText: \"Welcome\"");
            w.Shows("\"Bob\"");
            // The champions name comes from a separate request, so the test also checks that the
            // route was actually called.
            Assert.Contains(w.Server.Requests, r => r.route == "hall.gameHandler.getIndexChampions");
        }

        [Fact]
        public void NewsOpenWithTheHallWhenAskedAndAdvertsRunTheirAction()
        {
            // Replaces the init reply with one that asks for news and carries one advert. The
            // advert's action field is itself an escaped JSON action, a toast, which the advert
            // click should run.
            w.Script("{\"connector.gameHandler.init\":[{\"code\":200,\"hallVer\":2,\"showNews\":true,\"hallConfig\":{\"advs\":[{\"type\":1,\"value\":\"\",\"action\":\"{\\\"type\\\":\\\"toast\\\",\\\"text\\\":\\\"advert clicked\\\"}\"}]}}]}");
            // Without a saved token, the login scene waits for a button press instead of logging
            // in by itself. This lets the guest login below pick up the scripted init reply.
            PlayerPrefs.DeleteKey("Token");
            AppContext.LoadScene("LoginScene");
            Assert.True(w.LoginReady());
            w.Do("click LoginScene/GuestButton");
            Assert.True(w.Until(() => w.Scene == "HallScene"), w.Screen);
            w.Shows("NoticeItem(Clone)/TextView: \"Season opens\"");
            w.Do("click AdvertImage(Clone)");
            w.Shows("advert clicked");
        }

        [Fact]
        public void ReferrerCodeIsBound()
        {
            // With no stored parentId, the money click opens the referrer binding window.
            // RechargeReachesThePayPage sets parentId, and the same click then opens recharge
            // instead.
            PlayerPrefs.DeleteKey("parentId");
            w.Do("click PlayerMoneyView.OnMoneyClick");
            w.Do("type BindParentIdWindow(Clone)/CodeInputView 8888");
            w.Do("click BindParentIdWindow.OnClick");
            Assert.Equal("8888", (string)w.Sent("hall.gameHandler.bindParentId")["code"]);
            w.Shows("恭喜！您已成功绑定邀请码！");
            w.Shows("bound");
            // The second argument to Until is a shorter limit than the default. The loading
            // overlay opened for the bind request must close again after the reply.
            Assert.True(w.Until(() => !w.Screen.Contains("LoadingWindow"), 3), w.Screen);
        }

        [Fact]
        public void NewsItemRunsItsAction()
        {
            w.Do("click HallController.OnNoticeClick");
            w.Shows("Season opens");
            w.Do("click NoticeWindow.OnImageClick");
            w.Shows("news action");
        }

        [Fact]
        public void HelpShowsTheDownloadedText()
        {
            w.Do("click HallController.OnHelpClick");
            w.Shows("Game rules");
        }

        [Fact]
        public void SettingsAreKeptInPlayerPrefs()
        {
            w.Do("click HallController.OnSettingsClick");
            // Reads the current setting first, so the test holds whichever way vibration starts.
            var vibrate = GameManager.EnableVibrate;
            w.Do("click SettingsWindow(Clone)/VibrateView");
            // One click flips the flag and stores it as an int: 0 when it was on before, 1 when it
            // was off.
            Assert.Equal(vibrate ? 0 : 1, PlayerPrefs.GetInt("soldarex.game.vibrate"));
            // A second click restores the original value, so the shared player keeps its state for
            // later tests.
            w.Do("click SettingsWindow(Clone)/VibrateView");
            Assert.Equal(vibrate, GameManager.EnableVibrate);
        }

        [Fact]
        public void LogoutReturnsToLogin()
        {
            w.Do("click HallController.OnQuitClick");
            // The quit dialog only logs out after its button is pressed.
            w.Press("退出登陆");
            Assert.True(w.LoginReady(), w.Screen);
            w.Sent("connector.gameHandler.logout");
            // The token is stored as an empty string, not removed, so the next login scene does
            // not find a token to reuse.
            Assert.Equal("", PlayerPrefs.GetString("Token"));
            Assert.Null(AppContext.CurrentPlayer);
        }

        [Fact]
        public void ShareWindowShowsTheShareText()
        {
            w.Do("click HallController.OnShareClick");
            w.Shows("ShareWindow(Clone)/TextView: \"Share and win\"");
            w.Do("click ShareWindow.OnClick");
        }

        [Fact]
        public void OnlineAwardWindowOpens()
        {
            w.Do("click HallController.OnOnlineAwardClick");
            Assert.True(w.Until(() => w.Player.Find("HallScene/OnlineAwardWindow(Clone)") != null));
        }

        [Fact]
        public void MoreGamesOpenTheGamePage()
        {
            w.Do("click HallController.OnMoreGameClick");
            w.Shows("NameView: \"Poker\"");
            Assert.Equal("https://game-portal.example/poker", OpenUrlAfter(() => w.Do("click MoreGameItemView.OnDownloadClick")));
        }

        [Fact]
        public void RankingsListTopAndOwnRanks()
        {
            w.Do("click HallController.OnRankClick");
            w.Shows("RankTopItem(Clone)/NicknameView: \"Bob\"");
            w.Shows("RankNormalItem(Clone)/NicknameView: \"Carol\"");
            w.Shows("RankNormalItem(Clone)/NicknameView: \"Alice\"");
        }

        [Fact]
        public void RecordsListTheTables()
        {
            w.Do("click HallController.OnHistoryClick");
            w.Shows("房号:123456");
            w.Shows("本局:-12");
            // The records window asks for the first page when it opens.
            Assert.Equal(1, (int)w.Sent("hall.gameHandler.getRecords")["page"]);
        }

        [Fact]
        public void TaskButtonRunsTheTaskAction()
        {
            w.Do("click HallController.OnTaskClick");
            w.Shows("Play 3 games");
            w.Do("click TaskItemView.OnButtonClick");
            w.Shows("task action");
        }

        [Fact]
        public void BagItemIsUsed()
        {
            w.Do("click HallController.OnBagClick");
            w.Shows("DetailTitleView: \"Room card\"");
            w.Do("click BagWindow.OnOpenClick");
            // Using a bag item goes through a confirm dialog. The item id and change value sent
            // are the ones in the scripted bag reply.
            w.Press("转为龙豆");
            var use = w.Sent("hall.gameHandler.useBag");
            Assert.Equal(9, (int)use["id"]);
            Assert.Equal(2, (int)use["change"]);
            w.Shows("used");
        }

        [Fact]
        public void PhoneIsBoundAfterTheCodeCountdownStarts()
        {
            w.Do("click PlayerInfoView.OnAvatarClick");
            w.Do("click PlayerInfoWindow.OnBindPhoneClick");
            // The phone binding window is opened from the player info window and must draw above
            // it. This is checked through the sortingOrder of each window's child Canvas.
            Assert.True(w.Player.Find("BindPhoneWindow(Clone)").GetComponentInChildren<Canvas>().sortingOrder > w.Player.Find("PlayerInfoWindow(Clone)").GetComponentInChildren<Canvas>().sortingOrder);
            // Twelve digits are rejected locally with a format message. Eleven digits are sent,
            // and the button then counts down from 59.
            w.Do("type BindPhoneWindow(Clone)/PhoneInputView 138123456789");
            w.Do("click BindPhoneWindow.OnSendVerifyCodeClick");
            w.Shows("手机号格式不正确");
            w.Do("type BindPhoneWindow(Clone)/PhoneInputView 13812345678");
            w.Do("click BindPhoneWindow.OnSendVerifyCodeClick");
            w.Shows("获取验证码(59)");
            Assert.Equal("13812345678", (string)w.Sent("hall.gameHandler.sendVerifyCode")["phone"]);
            w.Do("type BindPhoneWindow(Clone)/VerifyCodeInputView 1234");
            w.Do("click BindPhoneWindow.OnClick");
            Assert.Equal("1234", (string)w.Sent("hall.gameHandler.bindPhone")["code"]);
            w.Shows("绑定手机成功");
            // After binding, the money view shows 99, which comes from the bind reply.
            w.Shows("PlayerMoneyView/MoneyView: \"99\"");
        }

        [Fact]
        public void RealNameIsChecked()
        {
            w.Do("click PlayerInfoView.OnAvatarClick");
            w.Do("click PlayerInfoWindow.OnRealNameAuthClick");
            w.Do("type RealNameAuthWindow(Clone)/NameInputView Alice");
            w.Do("type RealNameAuthWindow(Clone)/IdCodeInputView 123");
            w.Do("click RealNameAuthWindow.OnClick");
            // An id number as short as 123 is rejected before any request is sent.
            w.Shows("您输入的身份证号不正确");
            w.Do("type RealNameAuthWindow(Clone)/IdCodeInputView 11010519491231002X");
            w.Do("click RealNameAuthWindow.OnClick");
            var auth = w.Sent("hall.gameHandler.realNameAuth");
            Assert.Equal("Alice", (string)auth["name"]);
            Assert.Equal("11010519491231002X", (string)auth["idcardNo"]);
        }

        [Fact]
        public void RechargeReachesThePayPage()
        {
            // With a parentId stored, the money click opens recharge instead of the referrer
            // window.
            PlayerPrefs.SetString("parentId", "8888");
            w.Do("click PlayerMoneyView.OnMoneyClick");
            w.Do("type RechargeWindow(Clone)/InputFieldView 30");
            w.Do("click RechargeWindow.OnPayClick");
            // The argument 2 on PayWindow.OnPayClick selects the channel, and the request then
            // carries the Alipay channel. The URL asserted is the one the pay reply hands back.
            var url = OpenUrlAfter(() => w.Do("click PayWindow.OnPayClick 2"));
            Assert.Equal("https://pay.example/order/1", url);
            var pay = w.Sent("hall.payHandler.pay");
            Assert.Equal(30, (int)pay["amount"]);
            Assert.Equal((int)SoldaRex.PaymentChannel.Alipay, (int)pay["channel"]);
        }

        [Fact]
        public void LongdouPurchaseReachesThePayPage()
        {
            w.Do("click PlayerMoneyView.OnLongdouClick");
            w.Shows("100 Longdou");
            w.Do("click BuyLongdouItemView.OnBuyClick");
            // Buying longdou uses the same PayWindow, here with argument 1. The item id sent is
            // the one from the longdou list reply.
            Assert.Equal("https://pay.example/order/2", OpenUrlAfter(() => w.Do("click PayWindow.OnPayClick 1")));
            Assert.Equal("ld1", (string)w.Sent("hall.payHandler.buyLongdou")["id"]);
        }

        [Fact]
        public void RoomCardsAreBought()
        {
            w.Do("click PlayerMoneyView.OnCardClick");
            w.Do("click BuyCardWindow.OnUpNumClick");
            w.Do("click BuyCardWindow.OnBuyClick");
            // One press of the up button raises the card count to 2 before buying.
            Assert.Equal(2, (int)w.Sent("hall.gameHandler.buyCard")["num"]);
            w.Shows("PlayerMoneyView/CardView: \"6\"");
        }

        [Fact]
        public void ServerActionsOfAReplyRun()
        {
            // Scripts a reply carrying three server actions: a toast, a message box whose button
            // click is itself an escaped buyCard action for 3 cards, and a player refresh.
            w.Script("{\"hall.x\":[{\"code\":200,\"actions\":[" +
                "{\"type\":\"toast\",\"text\":\"hello\"}," +
                "{\"type\":\"msgbox\",\"title\":\"T\",\"content\":\"boxed\",\"buttons\":[{\"text\":\"Go\",\"click\":\"{\\\"type\\\":\\\"buyCard\\\",\\\"num\\\":3}\"}]}," +
                "{\"type\":\"refreshPlayer\"}]}]}");
            // Executes the request directly instead of through a view. This shows that actions in
            // any reply run, whatever caused the request.
            new Request("hall.x").Execute<Response>();
            w.Shows("hello");
            w.Shows("PlayerMoneyView/MoneyView: \"99\"");
            w.Press("Go");
            Assert.True(w.Until(() => w.Player.Find("HallScene/BuyCardWindow(Clone)") != null), w.Screen);
            // The buyCard action from the message box button opens the card window with its count
            // prefilled to 3.
            w.Shows("InputView [input] \"3\"");

            // Each remaining action type, passed straight to GameActionHandler.Analysis, must open
            // its own window in the hall. The failure message names the type that did not.
            foreach (var (type, window) in new[] { ("buyLongdou", "BuyLongdouWindow"), ("bindParentId", "BindParentIdWindow"), ("bindPhone", "BindPhoneWindow"), ("realNameAuth", "RealNameAuthWindow"), ("friendGame", "CreateRoomWindow") })
            {
                SoldaRex.GameActions.GameActionHandler.Analysis($"{{\"type\":\"{type}\"}}");
                Assert.True(w.Until(() => w.Player.Find($"HallScene/{window}(Clone)") != null), $"{type}\n{w.Screen}");
            }
        }

        [Fact]
        public void NativeShellReportsLocationAndShowsToasts()
        {
            // Messages from the native shell arrive as MessageHandler calls. A location message is
            // forwarded to the server with its fields unchanged.
            w.Do("send MessageHandler OnLocationChanged {\"lat\":36.06,\"lng\":103.83,\"address\":\"Lanzhou\"}");
            var loc = w.Sent("hall.gameHandler.updateLocation");
            Assert.Equal(36.06, (double)loc["lat"]);
            Assert.Equal("Lanzhou", (string)loc["address"]);
            w.Do("send MessageHandler ShowToast copied");
            w.Shows("copied");
        }

        [Fact]
        public void BackKeyClosesTheTopWindowThenAsksToQuit()
        {
            w.Do("click HallController.OnSettingsClick");
            Assert.True(w.Until(() => w.Player.Find("HallScene/SettingsWindow(Clone)") != null));
            // The first back press closes the top window. With no window left, the second one asks
            // to quit, and No keeps the game running.
            w.Do("back");
            Assert.True(w.Until(() => w.Player.Find("HallScene/SettingsWindow(Clone)") == null), w.Screen);
            w.Do("back");
            w.Shows("Now you really want to quit this game?");
            w.Press("No");
        }
    }
}
