/*
 * Runs the full path from the login scene to the hall against the demo script as a guest, then
 * checks the hall values, the login token sent and the token stored.
 */
using SoldaRex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Player")]
    public class StartTests
    {
        readonly World w;
        public StartTests(World world) { w = world; }

        [Fact]
        public void GuestLoginFromLoginSceneReachesTheHall()
        {
            PlayerPrefs.DeleteKey("Token");
            // Loads the demo replies before the scene loads, so its first init and login requests
            // are answered from them.
            w.Load(World.Demo);
            AppContext.LoadScene("LoginScene");
            Assert.True(w.LoginReady());
            w.Do("click LoginScene/GuestButton");
            Assert.True(w.Until(() => w.Scene == "HallScene" && w.Screen.Contains("\"Alice\"")), w.Screen);

            Assert.Contains("PlayerMoneyView/MoneyView: \"88\"", w.Screen);
            // A guest logs in with a guest: prefix followed by the device's unique identifier.
            Assert.Equal($"guest:{SystemInfo.deviceUniqueIdentifier}", (string)w.Sent("connector.gameHandler.login")["token"]);
            // The token from the login reply is saved for later automatic logins.
            Assert.Equal("demo-token", PlayerPrefs.GetString("Token"));
        }
    }
}
