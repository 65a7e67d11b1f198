/*
 * Covers the login scene against a scripted server: failed init and retry, token reuse, login from
 * the native shell, the agreement gate, log upload and the debug server switch. ToLogin clears the
 * saved token and loads the script before the scene loads, so the scene's first init request
 * already gets the scripted replies.
 */
using System;
using System.Linq;
using SoldaRex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Player")]
    public class LoginTests
    {
        readonly World w;
        public LoginTests(World world) { w = world; }

        void ToLogin(string script = "{}")
        {
            // Removing the token first stops the scene from logging in by itself before the test
            // is ready.
            PlayerPrefs.DeleteKey("Token");
            w.Script(script);
            AppContext.LoadScene("LoginScene");
        }

        [Fact]
        public void FailedInitOffersRetryThatInitsAgain()
        {
            // The init route gets two scripted replies in order. The first fails with a message,
            // and the retry receives the second, successful one.
            ToLogin("{\"connector.gameHandler.init\":[{\"code\":503,\"errMsg\":\"维护中\"},{\"code\":200,\"hallVer\":1}]}");
            w.Shows("维护中");
            w.Press("重试");
            Assert.True(w.LoginReady(), w.Screen);
        }

        [Fact]
        public void SavedTokenLogsInByItself()
        {
            ToLogin();
            // The token is set after the scene has loaded. The login request still carries it, so
            // the scene picks it up while it waits.
            PlayerPrefs.SetString("Token", "saved-token");
            Assert.True(w.Until(() => w.Scene == "HallScene"), w.Screen);
            Assert.Equal("saved-token", (string)w.Sent("connector.gameHandler.login")["token"]);
        }

        [Fact]
        public void WeixinAuthFromTheNativeShellLogsIn()
        {
            ToLogin();
            Assert.True(w.LoginReady());
            Assert.DoesNotContain("LoginScene/LoginButton [button]", w.Screen);
            // The auth code from the shell is sent as the login token with a wx: prefix.
            w.Do("send MessageHandler OnWeixinAuthCallback code42");
            Assert.True(w.Until(() => w.Scene == "HallScene"), w.Screen);
            Assert.Equal("wx:code42", (string)w.Sent("connector.gameHandler.login")["token"]);
        }

        [Fact]
        public void AgreementGatesLoginAndOpensItsText()
        {
            ToLogin();
            Assert.True(w.LoginReady());
            w.Shows("LoginScene/BeianText: \"demo\"");
            w.Do("toggle LoginScene/Agreenment");
            w.Do("toggle LoginScene/Agreenment");
            // After the two toggles the guest button is disabled, and clicking it leaves the scene
            // unchanged.
            Assert.Contains("LoginScene/GuestButton [button] (disabled)", w.Screen);
            w.Do("click LoginScene/GuestButton");
            Assert.Equal("LoginScene", w.Scene);
            w.Do("toggle LoginScene/Agreenment");
            // The trailing newline makes the check fail if the line still ends with the (disabled)
            // marker.
            Assert.Contains("LoginScene/GuestButton [button]\n", w.Screen);
            w.Do("click LoginScene/AgreenmentText");
            w.Shows("User agreement");
        }

        [Fact]
        public void ErrorsInTheLogAreUploaded()
        {
            ToLogin();
            Assert.True(w.LoginReady());
            // An error logged through Debug.LogError is uploaded with the text and the current
            // scene name.
            Debug.LogError("something broke");
            var log = w.Sent("hall.gameHandler.log");
            Assert.Contains("something broke", (string)log["log"]);
            Assert.Equal("LoginScene", (string)log["scene"]);
        }

        [Fact]
        public void DebugServerSettingSwitchesTheServer()
        {
            ToLogin();
            Assert.True(w.LoginReady());
            // Remembers how many requests came before the switch, so the slice below only looks at
            // requests made after it.
            var before = w.Server.Requests.Length;
            w.Do("click Debuger.OnDebugInfoClick");
            w.Do($"type IpField 127.0.0.1:{w.Server.Port}");
            w.Do("click Debuger.OnConfirmClick");
            Assert.Equal(w.Server.Port, PlayerPrefs.GetInt("DEBUG.PORT"));
            // The switch counts as done once a gate entry request reaches the new address and the
            // network state is back to Normal.
            Assert.True(w.Until(() => w.Server.Requests[before..].Any(r => r.route == "gate.gateHandler.entry") && AppContext.NetworkState == SoldaRex.NetworkClient.NetworkState.Normal));
            w.Shows($"DEBUG - 127.0.0.1:{w.Server.Port}");
        }
    }
}
