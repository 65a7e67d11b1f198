/*
 * A TCP client that exchanges one JSON message per line with a server. Connect opens the socket
 * within a timeout and starts a background reader; Request stores its callback under a new id, and
 * the reader hands each reply carrying an id to that callback and each message without one to
 * Pushed. Reader end, write failure and Dispose all go through Close, which marks the client
 * closed, closes the socket and fails every pending callback, raising Disconnected only when the
 * link was lost rather than disposed. mLocker guards the callback table, the id counter and the
 * writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SoldaRex.NetworkClient
{
    /// <summary>
    /// TCP 客户端：每行一个 JSON 消息。
    /// 请求 {"id","route","body"}，通知 {"route","body"}，响应 {"id","body"}，推送 {"route","body"}
    /// </summary>
    internal sealed class SocketClient : IDisposable
    {
        private readonly object mLocker = new object();
        /// <summary>
        /// Pending requests by id; each entry leaves on its reply or when Close fails it.
        /// </summary>
        private readonly Dictionary<int, Action<JsonObject, string>> mCallbacks = new Dictionary<int, Action<JsonObject, string>>();
        private TcpClient mClient;
        private StreamWriter mWriter;
        /// <summary>
        /// Pre-incremented, so the first id is 1.
        /// </summary>
        private int mNextId = 0;
        /// <summary>
        /// Set by Close and never reset; from then on IsConnected is false.
        /// </summary>
        private bool mClosed = false;

        /// <summary>
        /// 服务端推送(route, body)
        /// </summary>
        public event Action<string, JsonObject> Pushed;

        /// <summary>
        /// 连接被断开（非主动关闭）
        /// </summary>
        public event Action Disconnected;

        public bool IsConnected { get { return mClient != null && mClient.Connected && !mClosed; } }

        /// <summary>
        /// 连接服务器，失败时抛出异常
        /// </summary>
        public void Connect(string host, int port, int timeout)
        {
            mClient = new TcpClient();
            // A refused or failed connect surfaces from Wait as AggregateException; only the
            // timeout case becomes a TimeoutException.
            if (!mClient.ConnectAsync(host, port).Wait(timeout))
            {
                mClient.Dispose();
                throw new TimeoutException($"连接服务器超时[{host}:{port}]");
            }
            // Sends each small line at once instead of batching it.
            mClient.NoDelay = true;
            var stream = mClient.GetStream();
            // No BOM, so the first line isn't prefixed with one; AutoFlush sends each WriteLine
            // immediately, and "\n" gives the same framing on every platform.
            mWriter = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            var reader = new StreamReader(stream, Encoding.UTF8);
            // One reader thread per connection, marked background so it doesn't keep the process
            // alive.
            new Thread(() => ReadLoop(reader)) { IsBackground = true, Name = "SocketClient" }.Start();
        }

        private void ReadLoop(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    // A malformed line throws outside the inner try, which ends the loop and
                    // closes the link.
                    var msg = JObject.Parse(line);
                    // An object body becomes a JsonObject, an array keeps its compact text, and a
                    // missing or other body gives an empty one.
                    var body = msg["body"] is JObject obj ? obj.ToObject<JsonObject>() : msg["body"] is JArray array ? new JsonObject(array.ToString(Formatting.None)) : new JsonObject();
                    // An id marks a reply; a reply whose id has no pending callback, such as one
                    // already failed by Close, is dropped.
                    var id = msg.Value<int?>("id");
                    try
                    {
                        if (id.HasValue)
                        {
                            Action<JsonObject, string> callback;
                            lock (mLocker)
                            {
                                if (mCallbacks.TryGetValue(id.Value, out callback))
                                {
                                    mCallbacks.Remove(id.Value);
                                }
                            }
                            // Called on the reader thread after the lock is released.
                            callback?.Invoke(body, null);
                        }
                        else
                        {
                            Pushed?.Invoke(msg.Value<string>("route"), body);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing handler must not close the link.
                        UnityEngine.Debug.LogException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Read errors caused by a deliberate close aren't logged.
                if (!mClosed)
                {
                    UnityEngine.Debug.LogWarning($"网络读取错误：{ex.Message}");
                }
            }
            // If the loop ended while the client was still open, Close(true) raises Disconnected;
            // after Dispose, Close(false) returns at once.
            Close(!mClosed);
        }

        /// <summary>
        /// 发送请求，callback(body, error) 在网络线程中回调
        /// </summary>
        public void Request(string route, JsonObject body, Action<JsonObject, string> callback)
        {
            int id;
            lock (mLocker)
            {
                id = ++mNextId;
                // Registered before sending, so a reply that arrives at once finds its callback.
                mCallbacks[id] = callback;
            }
            if (!Send(new JObject { ["id"] = id, ["route"] = route, ["body"] = JToken.FromObject(body ?? new JsonObject()) }))
            {
                lock (mLocker)
                {
                    mCallbacks.Remove(id);
                }
                // On a failed send the callback gets null and the not-connected message, on the
                // caller's thread.
                callback?.Invoke(null, "网络未连接");
            }
        }

        public void Notify(string route, JsonObject body)
        {
            // No id, so no reply is awaited, and a failed send is not reported.
            Send(new JObject { ["route"] = route, ["body"] = JToken.FromObject(body ?? new JsonObject()) });
        }

        private bool Send(JObject msg)
        {
            try
            {
                // One lock orders writes from all threads so lines don't interleave, and
                // IsConnected is checked while holding it.
                lock (mLocker)
                {
                    if (!IsConnected)
                    {
                        return false;
                    }
                    mWriter.WriteLine(msg.ToString(Formatting.None));
                }
                return true;
            }
            catch (Exception)
            {
                // A write error counts as a lost link: Close(true) raises Disconnected unless the
                // client was already closed.
                Close(true);
                return false;
            }
        }

        private void Close(bool notify)
        {
            List<Action<JsonObject, string>> pending;
            lock (mLocker)
            {
                // Close(false) on a closed client returns at once; Close(true) still proceeds, but
                // wasClosed keeps Disconnected to at most once per client.
                if (mClosed && !notify)
                {
                    return;
                }
                var wasClosed = mClosed;
                mClosed = true;
                // Pending callbacks are taken out under the lock and called outside it, each with
                // a null body.
                pending = new List<Action<JsonObject, string>>(mCallbacks.Values);
                mCallbacks.Clear();
                notify = notify && !wasClosed;
            }
            try
            {
                mClient?.Close();
            }
            catch
            { }
            foreach (var callback in pending)
            {
                // AppContext.Request turns this message into a Fail response.
                callback?.Invoke(null, "网络连接已断开");
            }
            if (notify)
            {
                Disconnected?.Invoke();
            }
        }

        /// <summary>
        /// 主动关闭，不触发 Disconnected
        /// </summary>
        public void Dispose()
        {
            Close(false);
        }
    }
}
