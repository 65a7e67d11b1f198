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
            if (w.Scene != "LoginScene") { AppContext.LoadScene("LoginScene"); Assert.True(w.LoginReady()); }
            w.Server.Load(World.Demo);
            w.Do("click LoginScene/GuestButton");
            Assert.True(w.Until(() => w.Scene == "HallScene" && w.Screen.Contains("\"Alice\"")), w.Screen);

            Assert.Contains("PlayerMoneyView/MoneyView: \"88\"", w.Screen);
            Assert.Equal($"guest:{SystemInfo.deviceUniqueIdentifier}", (string)w.Sent("connector.gameHandler.login")["token"]);
            Assert.Equal("demo-token", PlayerPrefs.GetString("Token"));
        }
    }
}
