using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The engine stand-in keeps one world a process: one server stand-in and one player, started
    /// at LoginScene, shared by every test of the "Player" collection, one test after another.
    /// </summary>
    public sealed class World : IDisposable
    {
        public readonly GameServer.Server Server;
        public readonly UnityPlayer.Player Player;
        public static readonly JObject Demo = JObject.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "demo.json")));

        public World()
        {
            Server = new GameServer.Server(0, Demo) { Log = TextWriter.Null };
            var prefs = Path.GetTempFileName();
            File.WriteAllText(prefs, $"{{\"DEBUG\":1,\"DEBUG.SERVER\":\"127.0.0.1\",\"DEBUG.PORT\":{Server.Port}}}");
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
            PlayerPrefs.Reload();
            UnityEngine.Debug.Output = new StreamWriter("/tmp/testlog.txt") { AutoFlush = true };
            Player = new UnityPlayer.Player();
            Player.Start();
            Assert.True(LoginReady(), Player.Screen());
        }

        public string Scene => SceneManager.GetActiveScene().name;
        public string Screen => Player.Screen();

        public bool LoginReady() => Until(() => Player.Find("LoginScene/GuestButton") != null && Player.Find("LoginScene/LoadingView") == null);

        /// <summary>Runs frames until the condition holds (at most the given seconds).</summary>
        public bool Until(Func<bool> condition, double seconds = 10) => Player.RunUntil(condition, seconds);

        /// <summary>Runs frames until the screen shows the text.</summary>
        public void Shows(string text, double seconds = 10) => Assert.True(Until(() => Screen.Contains(text), seconds), $"no \"{text}\" on\n{Screen}");

        /// <summary>Answers from the demo script with these routes replaced.</summary>
        public void Script(string json)
        {
            var script = (JObject)Demo.DeepClone();
            script.Merge(JObject.Parse(json));
            Server.Load(script);
        }

        public string Do(string command) => Player.Execute(command);

        /// <summary>The last request on a route since the test began.</summary>
        public JObject Sent(string route, double seconds = 5)
        {
            JObject body = null;
            Until(() => (body = Server.Requests.LastOrDefault(r => r.route == route).body) != null, seconds);
            Assert.True(body != null, $"no request {route}");
            return body;
        }

        /// <summary>Logs in as a guest from the login scene, if not in the hall already, and closes its windows.</summary>
        public void InHall()
        {
            Server.Load(Demo);
            if (Scene != "HallScene")
            {
                if (Scene != "LoginScene") { SoldaRex.AppContext.LoadScene("LoginScene"); Assert.True(LoginReady()); }
                Do("click LoginScene/GuestButton");
                Assert.True(Until(() => Scene == "HallScene" && Screen.Contains("NickNameView")), Screen);
            }
            foreach (var w in UnityEngine.Object.FindObjectsOfType<UIWindow>()) w.HideWindow();
            Player.Run(1);
        }

        public void Dispose() => Server.Dispose();
    }

    [CollectionDefinition("Player", DisableParallelization = true)]
    public class PlayerCollection : ICollectionFixture<World> { }
}
