// Stand-in for the host's part of the Unity player: loads the first scene (LoginScene), runs
// frames in real time (Update, coroutines, Invoke, tweens, the main-thread queue) and takes typed
// commands: screen, click PATH, type PATH TEXT, toggle PATH, send OBJECT METHOD ARG, back,
// wait SECONDS, quit. Scenes and prefabs come from the engine stand-in's SceneBuilder.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityPlayer
{
    public sealed class Player
    {
        public const float FrameTime = 1f / 30f;
        readonly Stopwatch mClock = Stopwatch.StartNew();
        double mLast;

        public Player()
        {
            SceneManager.Builder = SceneBuilder.Build;
            Resources.Provider = SceneBuilder.BuildPrefab;
            Application.quitting += () => Quit = true;
            // A game assembly must be loaded for its classes to be found by name.
            SceneBuilder.FindType(typeof(WelvaBex.Scene.Login.LoginController).Name);
        }

        public bool Quit { get; private set; }

        /// <summary>Loads the first scene.</summary>
        public void Start()
        {
            SceneManager.LoadScene("LoginScene");
            mLast = mClock.Elapsed.TotalSeconds;
        }

        /// <summary>Runs frames in real time for the given seconds.</summary>
        public void Run(double seconds) => RunUntil(() => false, seconds);

        /// <summary>Runs frames until the condition holds or the time is up; tells whether it held.</summary>
        public bool RunUntil(Func<bool> condition, double seconds)
        {
            var end = mClock.Elapsed.TotalSeconds + seconds;
            while (!Quit)
            {
                if (condition()) return true;
                if (mClock.Elapsed.TotalSeconds >= end) return false;
                Frame();
                Thread.Sleep((int)(FrameTime * 1000));
            }
            return condition();
        }

        void Frame()
        {
            var now = mClock.Elapsed.TotalSeconds;
            EngineLoop.Tick((float)Math.Max(0, now - mLast));
            mLast = now;
        }

        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        static GameObject[] Live() =>
            SceneManager.GetActiveScene().isLoaded ? UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray() : new GameObject[0];

        /// <summary>Takes a trailing #N off the path: which of several it names (1 without one).</summary>
        static int Nth(ref string path)
        {
            var n = 1;
            var hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n)) path = path.Substring(0, hash);
            return n;
        }

        /// <summary>Finds an active object by its path, or by the end of its path; PATH#N takes the Nth of those that share it.</summary>
        public GameObject Find(string path)
        {
            var n = Nth(ref path);
            var exact = Live().Where(g => PathOf(g.transform) == path).ToArray();
            var found = exact.Length > 0 ? exact : Live().Where(g => PathOf(g.transform).EndsWith("/" + path)).ToArray();
            return n >= 1 && n <= found.Length ? found[n - 1] : null;
        }

        /// <summary>Every active Text, InputField, Toggle and Button with its path and state.</summary>
        public string Screen()
        {
            var sb = new StringBuilder($"== {SceneManager.GetActiveScene().name}\n");
            foreach (var g in Live())
            {
                var path = PathOf(g.transform);
                foreach (var c in g.GetComponents<Component>())
                {
                    if (c is Behaviour b && !b.enabled) continue;
                    switch (c)
                    {
                        case Text t: sb.AppendLine($"{path}: \"{t.text}\""); break;
                        case InputField i: sb.AppendLine($"{path} [input] \"{i.text}\""); break;
                        case Toggle t: sb.AppendLine($"{path} [toggle {(t.isOn ? "on" : "off")}]{(t.interactable ? "" : " (disabled)")}"); break;
                        case Button bt: sb.AppendLine($"{path} [button]{(bt.interactable ? "" : " (disabled)")}"); break;
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>Runs one typed command and returns what it reports.</summary>
        public string Execute(string line)
        {
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            try
            {
                switch (parts[0])
                {
                    case "screen": return Screen();
                    case "back": Input.PressKey(KeyCode.Escape); return Settle();
                    case "quit": Quit = true; return "";
                    case "wait": Run(double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); return Screen();
                    case "click": return Click(parts[1], parts.Length > 2 ? parts[2] : null);
                    case "toggle": return Click(parts[1], null);
                    case "type":
                        var field = Find(parts[1])?.GetComponent<InputField>();
                        if (field == null) return $"no input field {parts[1]}";
                        field.Type(parts.Length > 2 ? parts[2] : "");
                        return Settle();
                    case "send":
                        var target = GameObject.Find(parts[1]) ?? Live().FirstOrDefault(g => g.GetComponents<MonoBehaviour>().Any(m => m.GetType().Name == parts[1]));
                        if (target == null) return $"no object {parts[1]}";
                        var rest = parts.Length > 2 ? parts[2].Split(' ', 2) : new string[0];
                        target.SendMessage(rest[0], rest.Length > 1 ? rest[1] : "");
                        return Settle();
                    default: return $"unknown command {parts[0]}";
                }
            }
            catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException)
            {
                return $"bad command: {line}";
            }
        }

        string Click(string path, string arg)
        {
            var go = Find(path);
            if (go != null)
            {
                var handler = go.GetComponents<Component>().OfType<IPointerClickHandler>().FirstOrDefault();
                if (handler == null) return $"nothing to click on {path}";
                handler.OnPointerClick(new PointerEventData(null));
                return Settle();
            }
            // CLASS.METHOD[#N] [ARG]: a component's public handler (of the Nth live one), as a prefab's button would call it.
            var n = Nth(ref path);
            var dot = path.LastIndexOf('.');
            var comp = dot < 0 || n < 1 ? null : Live().SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(m => m.GetType().Name == path.Substring(0, dot) && m.isActiveAndEnabled).Skip(n - 1).FirstOrDefault();
            var method = comp?.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == path.Substring(dot + 1) && m.GetParameters().Length == (arg == null ? 0 : 1));
            if (method == null) return $"no object {path}";
            try { method.Invoke(comp, arg == null ? null : new[] { Argument(arg, method.GetParameters()[0].ParameterType) }); }
            catch (TargetInvocationException ex) { UnityEngine.Debug.LogException(ex.InnerException); }
            return Settle();
        }

        /// <summary>A typed argument: a number, a text, or an object made from a number (a tile from its code).</summary>
        static object Argument(string arg, Type type)
        {
            var fromInt = type.GetConstructor(new[] { typeof(int) });
            if (fromInt != null && !type.IsPrimitive) return fromInt.Invoke(new object[] { int.Parse(arg) });
            return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        string Settle()
        {
            Run(0.5);
            return Screen();
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Add(line);
                commands.Add("quit");
            }) { IsBackground = true }.Start();

            var player = new Player();
            Application.urlOpened += url => Console.WriteLine($"[url] {url}");
            player.Start();
            player.Run(1);
            Console.WriteLine(player.Screen());
            while (!player.Quit)
            {
                if (commands.TryTake(out var command))
                {
                    Console.WriteLine($"> {command}");
                    Console.WriteLine(player.Execute(command));
                }
                else player.Run(Player.FrameTime);
            }
            Environment.Exit(0);
        }
    }
}
