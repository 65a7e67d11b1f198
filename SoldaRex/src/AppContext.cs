/*
 * Holds the app-wide network link, server push routing, scene switching and a shared value store
 * behind static members. Initialize must run first on the main thread to record that thread, the
 * gate address, the entry route and the device info. Connect asks the gate over a short-lived
 * SocketClient for a server address, then opens the long-lived client, whose pushes OnPushed fans
 * out to handlers added with RegisterEvent. Request, Notify and Send go through whichever client
 * is current and report failures through NetworkRequestFail; typed responses pass their actions
 * text to GameActionHandler after the caller's callback. Scene parameters and values are kept per
 * key under locks so background threads can use them too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SoldaRex.GameActions;
using SoldaRex.Models;
using SoldaRex.NetworkClient;
using SoldaRex.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SoldaRex
{
    /// <summary>
    /// 应用上下文：网络、场景、全局值与当前玩家
    /// </summary>
    public static class AppContext
    {
        #region Attribute
        /// <summary>
        /// Milliseconds, applied three times in Connect: to the gate's TCP connect, to the wait for
        /// the gate's reply and to the server connect, so a slow failing attempt can take about 15
        /// seconds before its callback.
        /// </summary>
        private const int CONNECT_TIMEOUT = 5000;
        /// <summary>
        /// Guards mEvents only; the value and scene-parameter tables lock on themselves.
        /// </summary>
        private static readonly object mLocker = new object();
        /// <summary>
        /// Push handlers by route; RegisterEvent keeps each delegate at most once per route.
        /// </summary>
        private static readonly Dictionary<string, List<Action<JsonObject>>> mEvents = new Dictionary<string, List<Action<JsonObject>>>();
        private static readonly Dictionary<string, GlobalValue> mValues = new Dictionary<string, GlobalValue>();
        private static readonly Dictionary<string, object> mSceneParams = new Dictionary<string, object>();
        /// <summary>
        /// Null until Initialize runs, so IsMainThread is false on every thread before then.
        /// </summary>
        private static Thread mMainThread;
        /// <summary>
        /// Replaced without a lock, so readers copy it to a local first and a concurrent swap in
        /// Connect can't change it between their null check and their call.
        /// </summary>
        private static SocketClient mClient;
        private static string mGateHost;
        private static int mGatePort;
        private static string mEntryRoute;
        /// <summary>
        /// Written from the caller's thread, from the Connect thread and from socket read threads.
        /// </summary>
        private static NetworkState mNetworkState = NetworkState.Disconnected;
        private static PlayerInfo mCurrentPlayer;
        #endregion

        #region Event
        /// <summary>
        /// Raised on whichever thread changes the state, often a background thread, so handlers
        /// touching Unity objects have to move that work to the main thread.
        /// </summary>
        public static event Action<NetworkState> NetworkStateChanged;
        /// <summary>
        /// Arguments are the route and the error text; raised for requests and notifies that could
        /// not be sent or that failed.
        /// </summary>
        public static event Action<string, string> NetworkRequestFail;
        public static event Action<PlayerInfo> CurrentPlayerChanged;
        /// <summary>
        /// When subscribed, LoadScene to the scene already active calls this instead of reloading
        /// it.
        /// </summary>
        public static event Action<Dictionary<string, object>> GotoSameScene;
        public static event Action<bool> AppFocusChanged;
        #endregion

        #region Property
        public static bool IsInitialized { get; private set; }

        public static bool IsMainThread { get { return mMainThread == Thread.CurrentThread; } }

        public static ClientInfo ClientInfo { get; private set; }

        public static NetworkState NetworkState { get { return mNetworkState; } }

        public static string CurrentSceneName { get { return SceneManager.GetActiveScene().name; } }

        public static bool UnloadUnusedAssetsOnDestroy { get; set; }

        public static Func<IGCloudVoice> VoiceEngineProvider { get; set; }

        /// <summary>
        /// The setter raises CurrentPlayerChanged on every assignment, even when the same player or
        /// null is set again.
        /// </summary>
        public static PlayerInfo CurrentPlayer
        {
            get { return mCurrentPlayer; }
            set
            {
                mCurrentPlayer = value;
                CurrentPlayerChanged?.Invoke(value);
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// 初始化（须在主线程中调用）
        /// </summary>
        public static void Initialize(int version, string host, int port, string entryRoute)
        {
            mMainThread = Thread.CurrentThread;
            mGateHost = host;
            mGatePort = port;
            mEntryRoute = entryRoute;
            ClientInfo = new ClientInfo(version);
            MainThreadHandler.Initialize();
            IsInitialized = true;
        }

        public static void OnApplicationFocusChanged(bool focus)
        {
            AppFocusChanged?.Invoke(focus);
        }

        /// <summary>
        /// Clears mClient before disposing it, so concurrent requests see no client rather than a
        /// closing one; the state is written directly, so NetworkStateChanged is not raised, and
        /// SocketClient.Dispose raises no Disconnected either.
        /// </summary>
        public static void Dispose()
        {
            var client = mClient;
            mClient = null;
            client?.Dispose();
            mNetworkState = NetworkState.Disconnected;
        }
        #endregion

        #region Network
        /// <summary>
        /// 连接网关，取得连接服务器地址后连接；callback 参数为空表示成功，否则为错误信息
        /// </summary>
        public static void Connect(Action<string> callback)
        {
            // The gate address is read before the thread starts, so a ChangeServer during the
            // attempt applies only to the next Connect.
            string host = mGateHost;
            int port = mGatePort;
            // Raised on the caller's thread; the outcome is set later on the background thread.
            SetNetworkState(NetworkState.Connecting);
            new Thread(() =>
            {
                string error = null;
                try
                {
                    // The gate link serves one request and is disposed by the using block before
                    // the server link opens.
                    using (var gate = new SocketClient())
                    {
                        gate.Connect(host, port, CONNECT_TIMEOUT);
                        var entry = new JsonObject();
                        // Version is 0 when Initialize has not run.
                        entry.Add("version", ClientInfo?.Version ?? 0);
                        JsonObject reply = null;
                        using (var done = new ManualResetEventSlim())
                        {
                            gate.Request(mEntryRoute, entry, (body, err) => { reply = body; error = err; done.Set(); });
                            // Bounded wait: without a reply within CONNECT_TIMEOUT the attempt
                            // fails with a timeout message.
                            if (!done.Wait(CONNECT_TIMEOUT))
                            {
                                error = "获取服务器地址超时";
                            }
                        }
                        // With Ok as the fallback, a reply lacking a code is treated as success; a
                        // reply with code 500 fails with its errMsg, or with a default message
                        // when errMsg is absent.
                        if (error == null && DataConverter.ToInt(reply.GetValueOrDefault("code"), (int)StatusCodes.Ok) != (int)StatusCodes.Ok)
                        {
                            error = reply.GetValueOrDefault("errMsg")?.ToString() ?? "获取服务器地址失败";
                        }
                        if (error == null)
                        {
                            host = reply.GetValueOrDefault("host")?.ToString();
                            port = DataConverter.ToInt(reply.GetValueOrDefault("port"));
                        }
                    }
                    if (error == null)
                    {
                        var client = new SocketClient();
                        // Handlers are attached before Connect starts the read thread, so no early
                        // push or disconnect is missed; the lambda captures this client so
                        // OnDisconnected can ignore it once it is no longer current.
                        client.Pushed += OnPushed;
                        client.Disconnected += () => OnDisconnected(client);
                        client.Connect(host, port, CONNECT_TIMEOUT);
                        // The new client is published before the old one is disposed, and the old
                        // one's Dispose raises no Disconnected, so the switch itself does not flip
                        // the state to Disconnected.
                        var old = mClient;
                        mClient = client;
                        old?.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // Task.Wait inside SocketClient.Connect wraps socket errors in
                    // AggregateException, so its inner message is shown instead.
                    error = $"无法连接服务器：{(ex is AggregateException ? ex.InnerException.Message : ex.Message)}";
                }
                // A failed attempt is no new loss of the link: the state goes back without the event, and the callback decides what follows.
                if (error == null) SetNetworkState(NetworkState.Normal);
                else mNetworkState = NetworkState.Disconnected;
                // Runs on the background thread, with null on success and the error text on
                // failure.
                callback?.Invoke(error);
            }) { IsBackground = true, Name = "AppContext.Connect" }.Start();
        }

        /// <summary>
        /// Same as Connect: a fresh gate lookup and a new client, with the old one disposed on
        /// success.
        /// </summary>
        public static void Reconnect(Action<string> callback)
        {
            Connect(callback);
        }

        /// <summary>
        /// 切换服务器；已连接时直接连接到新服务器
        /// </summary>
        public static void ChangeServer(string host, int port)
        {
            // When not connected, the new address is only stored and used by the next Connect or
            // Reconnect.
            mGateHost = host;
            mGatePort = port;
            var client = mClient;
            if (client != null && client.IsConnected)
            {
                // With no callback, success shows through NetworkStateChanged, while failure
                // leaves the state Disconnected without an event.
                Connect(null);
            }
        }

        private static void OnDisconnected(SocketClient client)
        {
            // Drops disconnects from clients that were already replaced or disposed.
            if (mClient == client)
            {
                SetNetworkState(NetworkState.Disconnected);
            }
        }

        /// <summary>
        /// Raises the event only on an actual change; for example, setting Connecting while already
        /// Connecting raises nothing.
        /// </summary>
        private static void SetNetworkState(NetworkState state)
        {
            if (mNetworkState == state)
            {
                return;
            }
            mNetworkState = state;
            NetworkStateChanged?.Invoke(state);
        }

        /// <summary>
        /// Runs on the socket's read thread. Handlers are copied under the lock and called outside
        /// it, so a handler may register or unregister without disturbing the loop; a throwing
        /// handler is logged and the rest still run, and pushes with a null or unregistered route
        /// are dropped.
        /// </summary>
        private static void OnPushed(string route, JsonObject body)
        {
            Action<JsonObject>[] handlers;
            lock (mLocker)
            {
                List<Action<JsonObject>> list;
                if (route == null || !mEvents.TryGetValue(route, out list))
                {
                    return;
                }
                handlers = list.ToArray();
            }
            foreach (var handler in handlers)
            {
                try
                {
                    handler(body);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        public static void RegisterEvent(string route, Action<JsonObject> handler)
        {
            lock (mLocker)
            {
                List<Action<JsonObject>> list;
                if (!mEvents.TryGetValue(route, out list))
                {
                    mEvents[route] = list = new List<Action<JsonObject>>();
                }
                // Delegate equality: the same method on the same target is not added twice.
                if (!list.Contains(handler))
                {
                    list.Add(handler);
                }
            }
        }

        public static void UnRegisterEvent(string route, Action<JsonObject> handler)
        {
            lock (mLocker)
            {
                List<Action<JsonObject>> list;
                if (mEvents.TryGetValue(route, out list))
                {
                    // An emptied list stays in the dictionary; unknown routes are ignored.
                    list.Remove(handler);
                }
            }
        }

        /// <summary>
        /// 请求，callback 在网络线程中回调；失败时为带 code 与 errMsg 的对象
        /// </summary>
        public static void Request(string route, JsonObject msg, Action<JsonObject> callback)
        {
            // A failed send becomes a body holding code 500 and errMsg, so callers check the code
            // instead of null; with no client at all the callback runs on the caller's thread.
            Send(route, msg, (body, error) =>
            {
                if (error != null)
                {
                    body = new JsonObject();
                    body.Add("code", (int)StatusCodes.Fail);
                    body.Add("errMsg", error);
                }
                callback?.Invoke(body);
            });
        }

        /// <summary>
        /// 请求，callback 总会收到一个非空的响应；响应中的动作在回调之后于主线程执行
        /// </summary>
        public static void Request<T>(string route, JsonObject msg, Action<T> callback) where T : Response, new()
        {
            Send(route, msg, (body, error) =>
            {
                T response = null;
                if (error == null)
                {
                    // A nested actions array or object is turned back into compact JSON text
                    // before deserialization, so Actions receives the raw text that
                    // GameActionHandler.Analysis parses.
                    if (body.TryGetValue("actions", out object actions) && actions is JContainer container)
                    {
                        body["actions"] = container.ToString(Formatting.None);
                    }
                    // A null result from FromJsonObject counts as a parse failure.
                    response = body.FromJsonObject<T>();
                    if (response == null)
                    {
                        error = "数据解析失败";
                    }
                }
                if (response == null)
                {
                    response = new T() { Code = StatusCodes.Fail, ErrorMessage = error };
                }
                // JsonData is the body with actions already turned into text, or null when the
                // request failed.
                response.JsonData = body;
                callback?.Invoke(response);
                // Actions start only after the callback returns, and GameActionHandler queues them
                // onto the main thread.
                if (!response.Actions.IsNullOrBlank())
                {
                    GameActionHandler.Analysis(response.Actions);
                }
            });
        }

        public static void Notify(string route, JsonObject msg)
        {
            var client = mClient;
            // Unlike Send, this also treats a present but disconnected client as failed; the
            // result of SocketClient.Notify is ignored.
            if (client == null || !client.IsConnected)
            {
                NetworkRequestFail?.Invoke(route, "网络未连接");
                return;
            }
            client.Notify(route, msg);
        }

        /// <summary>
        /// Each failure raises NetworkRequestFail once before the callback: here for a missing
        /// client, and in the wrapper for errors SocketClient reports, including its not-connected
        /// and disconnect messages.
        /// </summary>
        private static void Send(string route, JsonObject msg, Action<JsonObject, string> callback)
        {
            var client = mClient;
            if (client == null)
            {
                NetworkRequestFail?.Invoke(route, "网络未连接");
                // Synchronous: here the callback runs on the caller's thread.
                callback(null, "网络未连接");
                return;
            }
            client.Request(route, msg, (body, error) =>
            {
                if (error != null)
                {
                    NetworkRequestFail?.Invoke(route, error);
                }
                callback(body, error);
            });
        }
        #endregion

        #region Scene
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, null, null);
        }

        public static void LoadScene(string sceneName, string loadingScene)
        {
            LoadScene(sceneName, loadingScene, null);
        }

        /// <summary>
        /// 加载场景；目标为当前场景且有订阅者时触发 GotoSameScene
        /// </summary>
        public static void LoadScene(string sceneName, string loadingScene, Dictionary<string, object> param)
        {
            lock (mSceneParams)
            {
                // Parameters, null included, are stored under the target name before any branch,
                // so GetSceneParams returns them on the same-scene path too.
                mSceneParams[sceneName] = param;
            }
            // Copied to a local so a concurrent unsubscribe can't leave null between the check and
            // the call.
            var sameScene = GotoSameScene;
            if (sceneName == CurrentSceneName && sameScene != null)
            {
                // No reload: the current scene receives the parameters directly.
                sameScene(param);
                return;
            }
            if (loadingScene.IsNullOrBlank())
            {
                SceneManager.LoadScene(sceneName);
                return;
            }
            // Looks among loaded MonoBehaviours for an ILoadingScene; if none is found, the target
            // scene is loaded directly.
            SceneManager.LoadScene(loadingScene);
            var loader = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<ILoadingScene>().FirstOrDefault();
            if (loader == null)
            {
                SceneManager.LoadScene(sceneName);
                return;
            }
            loader.LoadSceneAsync(sceneName);
        }

        /// <summary>
        /// Entries persist after reading, so this returns the latest parameters given for that
        /// name, or null if it was never loaded through LoadScene.
        /// </summary>
        public static object GetSceneParams(string sceneName)
        {
            lock (mSceneParams)
            {
                object param;
                return mSceneParams.TryGetValue(sceneName, out param) ? param : null;
            }
        }
        #endregion

        #region Values
        public static T GetValue<T>(string key, T defaultValue = default(T))
        {
            lock (mValues)
            {
                GlobalValue value;
                // A stored value of another type falls back to the default: after SetValue("k",
                // 5), GetValue<long>("k", 7) gives 7 because a boxed int is not a long; a stored
                // null also gives the default.
                if (mValues.TryGetValue(key, out value) && value.Value is T)
                {
                    return (T)value.Value;
                }
                return defaultValue;
            }
        }

        public static void SetValue(string key, object value)
        {
            lock (mValues)
            {
                // Replaces any earlier value under the same key.
                mValues[key] = new GlobalValue() { Value = value };
            }
        }

        public static void RemoveValue(string key)
        {
            lock (mValues)
            {
                mValues.Remove(key);
            }
        }
        #endregion
    }
}
