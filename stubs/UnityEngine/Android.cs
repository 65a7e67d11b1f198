// Stand-in for the Unity engine (UnityEngine): the Android Java bridge classes, and for the phone's
// Java side that the game reaches through them, with only what AndroidBridge calls:
// com.unity3d.player.UnityPlayer's static currentActivity, an activity whose Bridge field is the
// native shell's bridge object, java.lang.String and java.util.HashMap (filled through the JNI
// calls). Each call on the shell's bridge is printed on the player's output as
// "[shell] Method(args)" and kept in Shell; SetClipboard keeps the text that GetClipboard returns;
// IsWeixinInstalled and GetNetworkType answer from the settings UNITY_ANDROID_WEIXIN (1: installed)
// and UNITY_ANDROID_NETWORK (a NetworkType number, default 1). The shell's answers come back as
// messages to the MessageHandler object (the player's `send` command).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The calls the shell's bridge received, as printed.</summary>
        public static readonly List<string> Shell = new List<string>();
        static string sClipboard = "";
        static readonly List<object> sRefs = new List<object> { null };

        readonly string mClass;
        readonly string mText;
        readonly Dictionary<string, string> mMap;

        public AndroidJavaObject(string className, params object[] args)
        {
            mClass = className;
            if (className == "java.lang.String") mText = (string)args[0];
            if (className == "java.util.HashMap") mMap = new Dictionary<string, string>();
        }

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
        public T Call<T>(string methodName, params object[] args)
        {
            if (mClass != "Bridge") return default;
            var call = $"{methodName}({string.Join(", ", args)})";
            lock (Shell) Shell.Add(call);
            Console.WriteLine($"[shell] {call}");
            switch (methodName)
            {
                case "SetClipboard": sClipboard = (string)args[0]; return default;
                case "GetClipboard": return (T)(object)sClipboard;
                case "IsWeixinInstalled": return (T)(object)(Environment.GetEnvironmentVariable("UNITY_ANDROID_WEIXIN") == "1");
                case "GetNetworkType": return (T)(object)int.Parse(Environment.GetEnvironmentVariable("UNITY_ANDROID_NETWORK") ?? "1");
                default: return default;
            }
        }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => mClass == "com.unity3d.player.UnityPlayerActivity" && fieldName == "Bridge" ? (T)(object)new AndroidJavaObject("Bridge") : default;
        public T GetStatic<T>(string fieldName) => mClass == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity") : default;
        public IntPtr GetRawObject() => Ref(this);
        public IntPtr GetRawClass() => Ref(mClass);
        public void Dispose() { }
        public override string ToString() => mText ?? (mMap != null ? "{" + string.Join(", ", mMap.Select(e => $"{e.Key}={e.Value}")) + "}" : mClass);

        internal static IntPtr Ref(object o) { lock (sRefs) { sRefs.Add(o); return (IntPtr)(sRefs.Count - 1); } }
        internal static object Deref(IntPtr p) { lock (sRefs) return sRefs[(int)p]; }
        internal void Put(IntPtr key, IntPtr value) => mMap[Deref(key).ToString()] = Deref(value).ToString();
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
    public struct jvalue { public IntPtr l; }
    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            if ((string)AndroidJavaObject.Deref(methodID) == "put") ((AndroidJavaObject)AndroidJavaObject.Deref(obj)).Put(args[0].l, args[1].l);
            return IntPtr.Zero;
        }
    }
    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) => AndroidJavaObject.Ref(methodName);
        public static jvalue[] CreateJNIArgArray(object[] args) => args.Select(a => new jvalue { l = ((AndroidJavaObject)a).GetRawObject() }).ToArray();
    }
}
