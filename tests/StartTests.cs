using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The engine stand-in keeps one world a process, so every test that runs the player shares
    /// this collection and runs one after another.
    /// </summary>
    [CollectionDefinition("Player", DisableParallelization = true)]
    public class PlayerCollection { }

    [Collection("Player")]
    public class StartTests
    {
        [Fact]
        public void GuestLoginFromLoginSceneReachesTheHall()
        {
            var script = JObject.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "demo.json")));
            using var server = new GameServer.Server(0, script) { Log = TextWriter.Null };
            var prefs = Path.GetTempFileName();
            File.WriteAllText(prefs, $"{{\"DEBUG\":1,\"DEBUG.SERVER\":\"127.0.0.1\",\"DEBUG.PORT\":{server.Port}}}");
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
            PlayerPrefs.Reload();

            var player = new UnityPlayer.Player();
            player.Start();
            Assert.True(player.RunUntil(() => player.Find("LoginScene/GuestButton") != null && player.Find("LoginScene/LoadingView") == null, 10), player.Screen());
            player.Execute("click LoginScene/GuestButton");
            Assert.True(player.RunUntil(() => SceneManager.GetActiveScene().name == "HallScene" && player.Screen().Contains("\"Alice\""), 10), player.Screen());

            var screen = player.Screen();
            Assert.Contains("PlayerMoneyView/MoneyView: \"88\"", screen);
            Assert.Contains(server.Requests, r => r.route == "connector.gameHandler.login" && (string)r.body["token"] == $"guest:{SystemInfo.deviceUniqueIdentifier}");
            Assert.Equal("demo-token", PlayerPrefs.GetString("Token"));
        }
    }
}
