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
    /// Every test that touches the engine (a tile loads its sprites) belongs to that collection.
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
            Environment.SetEnvironmentVariable("UNITY_WEB_ROOT", Path.Combine(System.AppContext.BaseDirectory, "web"));
            PlayerPrefs.Reload();
            UnityEngine.Debug.Output = new StreamWriter(Path.Combine(System.AppContext.BaseDirectory, "player.log")) { AutoFlush = true };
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
        public void Shows(string text, double seconds = 10) => Assert.True(Until(() => Screen.Contains(text), seconds), $"no \"{text}\" on\n{Screen}\nrequests: {string.Join(", ", Server.Requests.Skip(mMark).Select(r => r.route))}");

        /// <summary>Answers from the demo script with these routes replaced.</summary>
        public void Script(string json)
        {
            var script = (JObject)Demo.DeepClone();
            script.Merge(JObject.Parse(json), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            Load(script);
        }

        int mMark;

        /// <summary>How many requests the server had when the script was loaded.</summary>
        public int Mark => mMark;

        /// <summary>Loads a server script; requests before it no longer count for Sent.</summary>
        public void Load(JObject script)
        {
            mMark = Server.Requests.Length;
            Server.Load(script);
        }

        public string Do(string command) => Player.Execute(command);

        /// <summary>Clicks the active button whose label (a Text below it) reads so.</summary>
        public void Press(string label)
        {
            string path = null;
            Assert.True(Until(() => (path = Screen.Split('\n').Select(l => l.Trim()).Where(l => l.EndsWith($": \"{label}\""))
                .Select(l => l.Substring(0, l.LastIndexOf(':'))).Select(p => p.Substring(0, Math.Max(0, p.LastIndexOf('/'))))
                .FirstOrDefault(p => Screen.Contains(p + " [button]"))) != null), $"no button \"{label}\" on\n{Screen}");
            Player.Run(0.2);
            Do($"click {path}");
        }

        /// <summary>The last request on a route since the script was loaded.</summary>
        public JObject Sent(string route, double seconds = 5)
        {
            JObject body = null;
            Until(() => (body = Server.Requests.Skip(mMark).LastOrDefault(r => r.route == route).body) != null, seconds);
            Assert.True(body != null, $"no request {route}");
            return body;
        }

        /// <summary>Logs in as a guest from the login scene, if not in the hall already, and closes its windows.</summary>
        public void InHall()
        {
            Load(Demo);
            if (Scene != "HallScene" && SoldaRex.AppContext.CurrentPlayer != null)
            {
                SoldaRex.AppContext.LoadScene("HallScene");
                Assert.True(Until(() => Scene == "HallScene" && Screen.Contains("NickNameView")), Screen);
            }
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
