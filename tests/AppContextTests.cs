using System;
using System.IO;
using Newtonsoft.Json.Linq;
using SoldaRex;
using SoldaRex.NetworkClient;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Player")]
    public class AppContextTests
    {
        static bool Frames(Func<bool> done, double seconds = 5)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                EngineLoop.Tick(0.02f);
                System.Threading.Thread.Sleep(10);
            }
            return done();
        }

        static GameServer.Server Connect(JObject script)
        {
            var server = new GameServer.Server(0, script) { Log = TextWriter.Null };
            if (!AppContext.IsInitialized) AppContext.Initialize(1, "127.0.0.1", server.Port, GameServer.Server.EntryRoute);
            AppContext.ChangeServer("127.0.0.1", server.Port);
            string error = "pending";
            AppContext.Connect(e => error = e);
            Assert.True(Frames(() => error != "pending"));
            Assert.Null(error);
            Assert.Equal(NetworkState.Normal, AppContext.NetworkState);
            return server;
        }

        [Fact]
        public void ReplyFillsTheResponseAndRunsItsActionsAfterTheCallback()
        {
            using var server = Connect(JObject.Parse("{\"hall.x\":[{\"code\":407,\"errMsg\":\"bind\",\"n\":{\"a\":1},\"actions\":[{\"type\":\"copy\",\"text\":\"room 42\"}]}]}"));
            GUIUtility.systemCopyBuffer = "";
            Response reply = null;
            string bufferAtCallback = null;
            new Request("hall.x").Add("k", 5).Execute<Response>(r => { reply = r; bufferAtCallback = GUIUtility.systemCopyBuffer; });

            Assert.True(Frames(() => GUIUtility.systemCopyBuffer == "room 42"));
            Assert.Equal(407, (int)reply.Code);
            Assert.False(reply.IsSuccess);
            Assert.Equal("bind", reply.ErrorMessage);
            Assert.Equal("", bufferAtCallback);
            Assert.Equal("{\"a\":1}", reply.Get("n").ToString().Replace(" ", "").Replace("\n", "").Replace("\r", ""));
            Assert.Contains(server.Requests, r => r.route == "hall.x" && (int)r.body["k"] == 5);
        }

        [Fact]
        public void PushesReachEveryHandlerUntilUnregistered()
        {
            using var server = Connect(new JObject());
            int first = 0, second = 0;
            Action<JsonObject> a = m => first += Convert.ToInt32(m["n"]);
            Action<JsonObject> b = m => second += Convert.ToInt32(m["n"]);
            AppContext.RegisterEvent("arena.count", a);
            AppContext.RegisterEvent("arena.count", b);
            server.Push("arena.count", new JObject { ["n"] = 2 });
            Assert.True(Frames(() => first == 2 && second == 2));

            AppContext.UnRegisterEvent("arena.count", a);
            server.Push("arena.count", new JObject { ["n"] = 3 });
            Assert.True(Frames(() => second == 5));
            Assert.Equal(2, first);
            AppContext.UnRegisterEvent("arena.count", b);
        }

        [Fact]
        public void LostLinkReportsDisconnectedAndRequestsFail()
        {
            var server = Connect(new JObject());
            var states = new System.Collections.Generic.List<NetworkState>();
            Action<NetworkState> onState = s => { lock (states) states.Add(s); };
            AppContext.NetworkStateChanged += onState;
            try
            {
                server.Dispose();
                Assert.True(Frames(() => { lock (states) return states.Contains(NetworkState.Disconnected); }));
                Response reply = null;
                new Request("hall.y").Execute<Response>(r => reply = r);
                Assert.True(Frames(() => reply != null));
                Assert.Equal(StatusCodes.Fail, reply.Code);
                Assert.False(string.IsNullOrEmpty(reply.ErrorMessage));
            }
            finally
            {
                AppContext.NetworkStateChanged -= onState;
            }
        }
    }
}
