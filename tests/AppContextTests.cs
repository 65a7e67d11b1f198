/*
 * Checks how the client handles requests, server pushes and a dropped link, using routes whose
 * replies are scripted on the World fixture. The assertions check four things: the request body
 * the server received, the Response handed to callbacks, the network state, and the loaded scene.
 * Tests that add event handlers or state listeners remove them before returning. The reconnect
 * test does this in a finally block, so a failed assertion does not leave its listener attached.
 */
using System;
using System.Linq;
using System.Collections.Generic;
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
        readonly World w;
        /// <summary>
        /// xUnit builds a new instance for each fact, so InHall runs before every test in this
        /// class.
        /// </summary>
        public AppContextTests(World world) { w = world; w.InHall(); }

        [Fact]
        public void ReplyFillsTheResponseAndRunsItsActionsAfterTheCallback()
        {
            // One scripted reply carries a failing code, an error message, an extra field n and
            // one copy action. The assertions below expect each of these to show up on the
            // Response.
            w.Script("{\"hall.x\":[{\"code\":407,\"errMsg\":\"bind\",\"n\":{\"a\":1},\"actions\":[{\"type\":\"copy\",\"text\":\"room 42\"}]}]}");
            // The buffer is cleared first, so the wait below can only succeed after the reply's
            // copy action has written its text.
            GUIUtility.systemCopyBuffer = "";
            Response reply = null;
            string bufferAtCallback = null;
            new Request("hall.x").Add("k", 5).Execute<Response>(r => { reply = r; bufferAtCallback = GUIUtility.systemCopyBuffer; });

            Assert.True(w.Until(() => GUIUtility.systemCopyBuffer == "room 42"));
            Assert.Equal(407, (int)reply.Code);
            Assert.False(reply.IsSuccess);
            Assert.Equal("bind", reply.ErrorMessage);
            // The buffer was still empty when the callback ran, so the reply's actions run after
            // the callback.
            Assert.Equal("", bufferAtCallback);
            Assert.Equal(1, (int)JObject.Parse(reply.Get("n").ToString())["a"]);
            // Checks that the value given to Add reached the server under its key.
            Assert.Equal(5, (int)w.Sent("hall.x")["k"]);
        }

        [Fact]
        public void PushesReachEveryHandlerUntilUnregistered()
        {
            int first = 0, second = 0;
            // Both handlers add up n. After pushes of 2 and then 3, the handler that stays
            // registered totals 5, while the removed one stays at 2.
            Action<JsonObject> a = m => first += Convert.ToInt32(m["n"]);
            Action<JsonObject> b = m => second += Convert.ToInt32(m["n"]);
            AppContext.RegisterEvent("test.count", a);
            AppContext.RegisterEvent("test.count", b);
            w.Server.Push("test.count", new JObject { ["n"] = 2 });
            Assert.True(w.Until(() => first == 2 && second == 2));

            AppContext.UnRegisterEvent("test.count", a);
            w.Server.Push("test.count", new JObject { ["n"] = 3 });
            Assert.True(w.Until(() => second == 5));
            Assert.Equal(2, first);
            AppContext.UnRegisterEvent("test.count", b);
        }

        [Fact]
        public void DroppedLinkFailsRequestsThenReconnectsAndLogsInAgain()
        {
            var states = new List<NetworkState>();
            // States are added under a lock, and the wait below reads them under the same lock.
            Action<NetworkState> onState = s => { lock (states) states.Add(s); };
            AppContext.NetworkStateChanged += onState;
            try
            {
                // The gate fails the first attempt: one lost link still gives one relogin.
                w.Script("{\"gate.gateHandler.entry\":[{\"code\":503},{\"code\":200}]}");
                // Later checks slice Requests from this count, so only requests made after the
                // link drops are looked at.
                var before = w.Server.Requests.Length;
                w.Server.DropClients();
                Assert.True(w.Until(() => { lock (states) return states.Contains(NetworkState.Disconnected); }));
                Response reply = null;
                new Request("hall.y").Execute<Response>(r => reply = r);
                Assert.True(w.Until(() => reply != null));
                // A request made while the link is down is still answered, with StatusCodes.Fail.
                Assert.Equal(StatusCodes.Fail, reply.Code);

                Assert.True(w.Until(() => Array.Exists(w.Server.Requests[before..], r => r.route == "connector.gameHandler.login" && (int)r.body["relogin"] == 1)));
                // Four more seconds give any extra relogin a chance to happen before the test
                // asserts exactly one login and no hall log request.
                w.Player.Run(4);
                Assert.Single(w.Server.Requests[before..], r => r.route == "connector.gameHandler.login");
                Assert.DoesNotContain(w.Server.Requests[before..], r => r.route == "hall.gameHandler.log");
                Assert.Equal(NetworkState.Normal, AppContext.NetworkState);
                Assert.Equal("HallScene", w.Scene);
            }
            finally
            {
                AppContext.NetworkStateChanged -= onState;
            }
        }

        [Fact]
        public void FailedReloginShowsItsOwnErrorAndRetries()
        {
            // Only the relogin is scripted to fail, and its message is what the test waits for on
            // screen.
            w.Script("{\"connector.gameHandler.login\":[{\"code\":500,\"errMsg\":\"account locked\"}]}");
            w.Server.DropClients();
            w.Shows("account locked", 20);
            // Loading World.Demo again before pressing the button gives the next login attempt the
            // demo replies instead of the failing one.
            w.Load(World.Demo);
            w.Press("重试");
            // Only requests past w.Mark count; the second argument puts the screen into the
            // failure message.
            Assert.True(w.Until(() => w.Server.Requests.Skip(w.Mark).Any(r => r.route == "connector.gameHandler.login")), w.Screen);
            Assert.True(w.Until(() => !w.Screen.Contains("account locked")), w.Screen);
            Assert.Equal("HallScene", w.Scene);
        }
    }
}
