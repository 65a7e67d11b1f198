// Stand-in for the game's server: speaks the client's protocol (one JSON object a line over TCP:
// requests {id, route, body}, responses {id, body}, pushes {route, body}), plays the gate (the
// entry route answers with this server's own address) and the connector, answers each route from
// a JSON script (route -> responses in order, the last repeated; a response's "$push" list is
// pushed after it; "ROUTE#ACTION" answers the requests of a route whose body has that action), and
// logs every request. It holds no game rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        public const string EntryRoute = "gate.gateHandler.entry";
        readonly TcpListener mListener;
        JObject mScript;
        readonly Dictionary<string, int> mCounts = new Dictionary<string, int>();
        readonly List<StreamWriter> mClients = new List<StreamWriter>();
        readonly List<(string route, JObject body)> mRequests = new List<(string, JObject)>();
        public TextWriter Log = Console.Out;

        public Server(int port, JObject script)
        {
            mScript = script;
            mListener = new TcpListener(IPAddress.Loopback, port);
            mListener.Start();
            Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "GameServer" }.Start();
        }

        public int Port { get; }

        /// <summary>Answers from this script from now on, each route from its first reply.</summary>
        public void Load(JObject script)
        {
            lock (mCounts) { mScript = script; mCounts.Clear(); }
        }

        /// <summary>Requests and notifies received so far, in order.</summary>
        public (string route, JObject body)[] Requests { get { lock (mRequests) return mRequests.ToArray(); } }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var client = mListener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient client)
        {
            var stream = client.GetStream();
            var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            lock (mClients) mClients.Add(writer);
            try
            {
                var reader = new StreamReader(stream, Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    var msg = JObject.Parse(line);
                    var route = msg.Value<string>("route");
                    var body = msg["body"] as JObject ?? new JObject();
                    lock (mRequests) mRequests.Add((route, body));
                    lock (Log) Log.WriteLine($"REQ {route} {body.ToString(Formatting.None)}");
                    if (msg["id"] == null) continue;
                    var reply = Answer(route, body.Value<string>("action"), out var pushes);
                    Send(writer, new JObject { ["id"] = msg["id"], ["body"] = reply });
                    foreach (var p in pushes) Push(p.Value<string>("route"), p["body"] ?? new JObject());
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                lock (mClients) mClients.Remove(writer);
                client.Close();
            }
        }

        JObject Answer(string route, string action, out JArray pushes)
        {
            pushes = new JArray();
            JArray list;
            // Table actions share one route: "ROUTE#ACTION" answers one action before "ROUTE".
            lock (mCounts) list = (action != null ? mScript[$"{route}#{action}"] as JArray : null) ?? mScript[route ?? ""] as JArray;
            if (list != null && mScript[$"{route}#{action}"] != null) route = $"{route}#{action}";
            if (list == null || list.Count == 0)
            {
                if (route == EntryRoute) return new JObject { ["code"] = 200, ["host"] = "127.0.0.1", ["port"] = Port };
                return new JObject { ["code"] = 500, ["errMsg"] = $"no script for {route}" };
            }
            int n;
            lock (mCounts) { mCounts.TryGetValue(route, out n); mCounts[route] = n + 1; }
            var reply = (JObject)list[Math.Min(n, list.Count - 1)].DeepClone();
            if (reply["$push"] is JArray p) { pushes = p; reply.Remove("$push"); }
            // A scripted gate answer that succeeds names this server, as the gate does.
            if (route == EntryRoute && (int?)reply["code"] == 200 && reply["host"] == null) { reply["host"] = "127.0.0.1"; reply["port"] = Port; }
            return reply;
        }

        static void Send(StreamWriter writer, JObject msg)
        {
            lock (writer) writer.WriteLine(msg.ToString(Formatting.None));
        }

        /// <summary>Pushes a message on a route to every connected client.</summary>
        public void Push(string route, JToken body)
        {
            lock (Log) Log.WriteLine($"PUSH {route} {body.ToString(Formatting.None)}");
            StreamWriter[] clients;
            lock (mClients) clients = mClients.ToArray();
            foreach (var c in clients)
            {
                try { Send(c, new JObject { ["route"] = route, ["body"] = body }); }
                catch (IOException) { }
            }
        }

        /// <summary>Closes every client link (the server dropping them).</summary>
        public void DropClients()
        {
            lock (mClients) foreach (var c in mClients) c.BaseStream.Close();
        }

        public void Dispose()
        {
            mListener.Stop();
            DropClients();
        }
    }

    public static class Program
    {
        /// <summary>GameServer PORT SCRIPT.json; then type "ROUTE {json}" to push, "drop" to cut the links.</summary>
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: GameServer PORT SCRIPT.json");
                Environment.Exit(2);
            }
            using var server = new Server(int.Parse(args[0]), JObject.Parse(File.ReadAllText(args[1])));
            Console.WriteLine($"listening on 127.0.0.1:{server.Port}");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "drop") { server.DropClients(); continue; }
                var space = line.IndexOf(' ');
                if (line.Length == 0) continue;
                try { server.Push(space < 0 ? line : line.Substring(0, space), space < 0 ? new JObject() : JToken.Parse(line.Substring(space + 1))); }
                catch (JsonException ex) { Console.Error.WriteLine(ex.Message); }
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
