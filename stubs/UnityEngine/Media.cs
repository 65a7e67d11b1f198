// Stand-in for the Unity engine (UnityEngine): art, sound, rendering and web download classes.
// Art and sound are blank placeholders; WWW reads web content from a local folder that stands in
// for the web hosts (UNITY_WEB_ROOT/<host>/<path>), and file:// URLs from disk.
using System;
using System.IO;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public class Texture2D : Texture
    {
        byte[] mData = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// This stub only keeps the bytes and never decodes them, so width and height stay as
        /// constructed, unlike Unity, which decodes PNG or JPG data and resizes the texture to fit
        /// the image.
        /// </summary>
        public bool LoadImage(byte[] data) { mData = data ?? new byte[0]; return true; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>
        /// This stub gives an array of default colors and ignores SetPixels32, unlike Unity, which
        /// reads and writes the texture's real pixels.
        /// </summary>
        public Color32[] GetPixels32() => new Color32[width * height];
        public void SetPixels32(Color32[] colors) { }
        public void Apply() { }
        /// <summary>
        /// This stub returns whatever bytes LoadImage stored, unchanged, unlike Unity, which
        /// encodes the current pixels.
        /// </summary>
        public byte[] EncodeToPNG() => mData;
        public byte[] EncodeToJPG() => mData;
    }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name };
    }
    public class Font : Object { }
    public class Material : Object
    {
        public Material(Material source) { renderQueue = source?.renderQueue ?? 0; }
        public Material(Shader shader) { }
        public int renderQueue { get; set; }
    }
    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }

    /// <summary>
    /// Every clip in this stub reports one second, unlike Unity, which gives the clip's real
    /// duration.
    /// </summary>
    public class AudioClip : Object { public float length => 1f; }
    public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float time;
        float mEnd = -1;
        /// <summary>Playing lasts the clip's length in game time (there is no sound device).</summary>
        public bool isPlaying => clip != null && Time.time < mEnd;
        public void Play() { mEnd = loop ? float.MaxValue : Time.time + (clip?.length ?? 0); }
        public void PlayOneShot(AudioClip c) { clip = c; Play(); }
        public void Stop() { mEnd = -1; }
        /// <summary>
        /// Pause clears the end time in this stub, so UnPause plays again for the full clip length,
        /// unlike Unity, which resumes from the paused position.
        /// </summary>
        public void Pause() { mEnd = -1; }
        public void UnPause() => Play();
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
        public Material material { get; set; }
        public int sortingOrder { get; set; }
    }
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
        public bool isPlaying => false;
    }
    public class Animation : Behaviour
    {
        public bool Play() => true;
        public bool Play(string name) => true;
        public void Stop() { }
        public bool isPlaying => false;
    }
    public class Animator : Behaviour
    {
        public void Play(string state) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
    }

    public class Camera : Behaviour
    {
        static Camera sMain;
        /// <summary>
        /// This stub creates a camera outside every scene on first use, unlike Unity, which returns
        /// the first enabled camera tagged MainCamera, or null if there is none.
        /// </summary>
        public static Camera main => sMain ?? (sMain = EngineLoop.Asset("Main Camera").AddComponent<Camera>());
        /// <summary>
        /// Both conversions in this stub return the point unchanged, unlike Unity, which projects
        /// between screen and world space.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Ray ScreenPointToRay(Vector3 p) => new Ray { origin = p };
        public RenderTexture targetTexture { get; set; }
        public void Render() { }
    }
    public struct Ray { public Vector3 origin, direction; }
    public struct RaycastHit { public Transform transform => collider?.transform; public Collider collider; public Vector3 point; }
    public class Collider : Component { }
    /// <summary>
    /// This stub never reports a hit, unlike Unity, which casts the ray against colliders in the
    /// scene.
    /// </summary>
    public static class Physics { public static bool Raycast(Ray ray, out RaycastHit hit) { hit = default; return false; } }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
        public RenderMode renderMode;
        public Camera worldCamera;
        public static void ForceUpdateCanvases() { }
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    /// <summary>Downloads from a local folder standing in for the web (UNITY_WEB_ROOT/host/path).</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<byte[]> mTask;
        public WWW(string url)
        {
            this.url = url;
            mTask = Task.Run(() => File.ReadAllBytes(LocalPath(url)));
        }
        /// <summary>
        /// The form is ignored in this stub and the request reads the same local file as a GET,
        /// unlike Unity, which posts the form data.
        /// </summary>
        public WWW(string url, WWWForm form) : this(url) { }
        public static string LocalPath(string url)
        {
            var u = new Uri(url);
            if (u.IsFile) return u.LocalPath;
            var root = Environment.GetEnvironmentVariable("UNITY_WEB_ROOT") ?? "web";
            return Path.Combine(root, u.Host, u.AbsolutePath.TrimStart('/'));
        }
        public string url { get; }
        public bool isDone => mTask.IsCompleted;
        public override bool keepWaiting => !isDone;
        public float progress => isDone ? 1f : 0f;
        public string error => !isDone ? null : mTask.IsFaulted ? (mTask.Exception.InnerException is FileNotFoundException || mTask.Exception.InnerException is DirectoryNotFoundException ? "404 Not Found" : mTask.Exception.InnerException.Message) : null;
        public byte[] bytes => isDone && !mTask.IsFaulted ? mTask.Result : new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public Texture2D texture { get { var t = new Texture2D(2, 2) { name = url }; t.LoadImage(bytes); return t; } }
        public void Dispose() { }
    }
    public class WWWForm { public void AddField(string name, string value) { } }
}
