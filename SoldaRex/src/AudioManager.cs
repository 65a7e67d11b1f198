/*
 * Plays background music and sound effects through one lazily created AudioManager component on a
 * GameObject kept across scene loads. Static members reach it through Manager, which calls
 * Initialize on first use. Clips must first be loaded from Resources into mAudioClips by PreLoad,
 * keyed by lower-cased name, because every play path lowercases its key and looks clips up only
 * there. Background music uses a single looping AudioSource on the manager object. Each sound
 * effect gets a child GameObject with its own AudioSource, which is reused by name when cached and
 * destroyed after the clip length otherwise. Both on/off switches persist in PlayerPrefs as 1 or
 * 0.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SoldaRex
{
    /// <summary>
    /// 声音管理（请保证在主线程调用）
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        // 本地存储音频开关的键名
        private const string KEY_AUDIO_BACKGROUND = "soldarex.game.audio.bg";

        /// <summary>
        /// The stored values are 1 for on and 0 for off, and both readers below treat a missing key
        /// as on.
        /// </summary>
        private const string KEY_AUDIO_SFX = "soldarex.game.audio.sfx";

        /// <summary>
        /// These are static so the static API shares one instance. OnApplicationQuit clears both,
        /// and the next Manager access then builds a new pair.
        /// </summary>
        private static AudioManager mManager;
        private static GameObject mGameObject;
        /// <summary>
        /// This is created the first time PlayBackgroundMusic runs with music enabled and a key
        /// set, so it stays null until then.
        /// </summary>
        private AudioSource mBackgroundMusicSource;
        /// <summary>
        /// Holds the lower-cased key of the requested track. It is kept even when music is off or
        /// the clip is missing, so turning music back on replays it.
        /// </summary>
        private string mCurrentBackgroundKey;

        /// <summary>
        /// Only SFX objects played with cache = true are added here, so StopSFXAudio, SFXVolume and
        /// DestroySFXAudio reach only those.
        /// </summary>
        private List<GameObject> mCacheSFX;
        private bool mEnabledBackgroundMusic;
        private bool mEnabledSFX;
        private float mBackgroundMusicVolume = 1;
        private float mSFXVolume = 1;

        /// <summary>
        /// 已预加载的声音资源（键名 => 资源）
        /// </summary>
        private Dictionary<string, AudioClip> mAudioClips;
        /// <summary>
        /// Works as a set of keys that are currently playing, and the value is always 1.
        /// PlaySFXAudio reads it for cancelWhenPlaying, and OnPlayCompleted removes the key after
        /// the clip length.
        /// </summary>
        private Dictionary<string, int> mPlayingSFX;

        internal static void Initialize()
        {
            // 构建GameObject
            if (mGameObject == null)
            {
                mGameObject = new GameObject("AudioManager");
            }
            if (mManager == null)
            {
                // 把该类作为GameObject组件绑定
                mManager = mGameObject.AddComponent<AudioManager>();
            }
            // 从本地存储中获取背景音乐开关
            var bgEnabled = PlayerPrefs.GetInt(KEY_AUDIO_BACKGROUND, -1);
            // A value of -1 means the preference was never stored and counts as enabled: a stored
            // 0 gives false, while an absent key gives -1 and so true. Going through the setter
            // writes the value back and starts or stops music to match.
            EnableBackgroundMusic = (bgEnabled == -1 || bgEnabled == 1);
            var sfxEnabled = PlayerPrefs.GetInt(KEY_AUDIO_SFX, -1);
            EnableSFX = (sfxEnabled == -1 || sfxEnabled == 1);
            // 预初始化后将该 GameObject 设置为不被销毁
            DontDestroyOnLoad(mGameObject); 
        }


        /// <summary>
        /// 获取 AudioManager 单例
        /// </summary>
        private static AudioManager Manager
        {
            get
            {
                // Any static member used before Initialize builds the manager here.
                if (mManager == null)
                {
                    Initialize();
                }
                return mManager;
            }
        }

        /// <summary>
        /// 是否启用背景音乐
        /// </summary>
        public static bool EnableBackgroundMusic
        {
            get { return Manager.mEnabledBackgroundMusic; }
            set
            {
                Manager.mEnabledBackgroundMusic = value;
                PlayerPrefs.SetInt(KEY_AUDIO_BACKGROUND, value ? 1 : 0);
                // Turning music on replays mCurrentBackgroundKey from the start. If no key is set,
                // PlayBackgroundMusic returns without doing anything.
                if (!value)
                {
                    Manager.StopBackgroundMusic();
                }
                else
                {
                    Manager.PlayBackgroundMusic();
                }
            }
        }

        /// <summary>
        /// 是否启用音效
        /// </summary>
        public static bool EnableSFX
        {
            get { return Manager.mEnabledSFX; }
            set
            {
                Manager.mEnabledSFX = value;
                // Cached effects are stopped whichever way the switch goes. Uncached effects play
                // on until their objects are destroyed.
                Manager.StopSFXAudio();
                PlayerPrefs.SetInt(KEY_AUDIO_SFX, value ? 1 : 0); 
            }
        }

        /// <summary>
        /// 背景音乐音量
        /// </summary>
        public static float BackgroundMusicVolume
        {
            get { return Manager.mBackgroundMusicVolume; }
            set
            {
                Manager.mBackgroundMusicVolume = value;
                // If no source exists yet, the stored volume is applied when PlayBackgroundMusic
                // creates one.
                if (Manager.mBackgroundMusicSource != null)
                {
                    Manager.mBackgroundMusicSource.volume = value;
                }
            }
        }

        /// <summary>
        /// 音效音量
        /// </summary>
        public static float SFXVolume
        {
            get { return Manager.mSFXVolume; }
            set
            {
                Manager.mSFXVolume = value;
                // Only cached SFX objects are updated here. Uncached ones take mSFXVolume when
                // PlaySFXAudio starts them.
                if (!Manager.mCacheSFX.IsNullOrBlank())
                {
                    foreach(var go in Manager.mCacheSFX)
                    {
                        var audio = go.GetComponent<AudioSource>();
                        if (audio != null)
                        {
                            audio.volume = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 预加载音乐和音效
        /// </summary>
        /// <param name="dic">音效和音乐资源</param>
        /// <param name="callback">加载完毕后的回调</param>
        public static void PreLoad(Dictionary<string, string> dic, Action callback = null)
        {
            // Empty input still calls the callback, synchronously. Otherwise the callback runs
            // from the coroutine after the last clip is loaded, on a later frame.
            if (dic.IsNullOrBlank())
            {
                Debug.LogWarning("预加载声音资源失败：参数 dic 为空或没有任何元素");
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            Manager.StartCoroutine(Manager.LoadResources(dic, callback));
        }

        /// <summary>
        /// 预加载音乐和音效
        /// </summary>
        /// <param name="folder">音效和音乐资源目录</param>
        /// <param name="callback">加载完毕后的回调</param>
        public static void PreLoad(string folder, Action callback = null)
        {
            if (folder.IsNullOrBlank())
            {
                Debug.LogWarning("预加载声音资源失败：未指定资源路径参数 folder");
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            Manager.StartCoroutine(Manager.LoadResources(folder, callback));
        }
        /// <summary>
        /// 播放背景音乐
        /// </summary>
        /// <param name="key">背景音乐标识/名称</param>
        public static void PlayBackgroundMusic(string key)
        {
            // Asking for the track that is already set does nothing, even if it is not playing.
            // Keys compare in lower case, so "Theme" and "theme" count as the same track.
            if (Manager.mCurrentBackgroundKey == key?.ToLower())
            {
                return;
            }

            Manager.mCurrentBackgroundKey = key?.ToLower();
            Manager.PlayBackgroundMusic();
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="key">音效标识/名称</param>
        /// <param name="cache">是否缓存需要重复播放的短音效</param>
        /// <param name="cancelWhenPlaying">是否在同样的音效只能播放一次，不能重复播放</param>
        public static void PlaySFX(string key, bool cache = false, bool cancelWhenPlaying = false, Action onCompleted = null)
        {
            // Lowercasing here matches the lower-cased keys that PreLoad stores.
            Manager.PlaySFXAudio(key?.ToLower(), cache, cancelWhenPlaying, onCompleted);
        }

        /// <summary>
        /// 释放和销毁音效
        /// </summary>
        /// <param name="keys">待销毁的音效标识（只能是缓存的短音效）</param>
        public static void DestroySFX(params string[] keys)
        {
            if (keys.IsNullOrBlank())
            {
                return;
            }
            Manager.StartCoroutine(Manager.DestroySFXAudio(keys));
        }

        void Awake()
        {
            mCacheSFX = new List<GameObject>();
            mAudioClips = new Dictionary<string, AudioClip>();
            mPlayingSFX = new Dictionary<string, int>();
            // The default of 1 makes a missing preference count as enabled, which matches
            // Initialize.
            mEnabledBackgroundMusic = PlayerPrefs.GetInt(KEY_AUDIO_BACKGROUND, 1) == 1;
            mEnabledSFX = PlayerPrefs.GetInt(KEY_AUDIO_SFX, 1) == 1;

            // 添加监听组件
            gameObject.AddComponent<AudioListener>();
        }

        private IEnumerator LoadResources(Dictionary<string, string> dic, Action callback = null)
        {
            foreach (var kv in dic)
            {
                // Entries with a blank path, a failed load or no clip at that path are skipped,
                // and the remaining entries still load.
                if (kv.Value.IsNullOrBlank())
                {
                    continue;
                }
                AudioClip clip = null;
                try
                {
                    clip = Resources.Load<AudioClip>(kv.Value);
                }
                catch (Exception ex)
                {
                    Debug.LogError($"预加载声音资源[{kv.Key} => {kv.Value}]失败：{ex.GetBaseException().Message}");
                    continue;
                }
                if (clip == null)
                {
                    continue;
                }
                // Keys are lower-cased, and a later entry with the same key replaces the earlier
                // clip.
                string key = kv.Key.ToLower();
                if (mAudioClips.ContainsKey(key))
                {
                    mAudioClips[key] = clip;
                }
                else
                {
                    mAudioClips.Add(key, clip);
                }
                // Yields once for each stored clip, which spreads the loading over frames.
                yield return null;
            }
            callback?.Invoke();
        }

        private IEnumerator LoadResources(string folder, Action callback = null)
        {
            UnityEngine.Object[] clips = null;
            try
            {
                // Loads every AudioClip under the Resources folder. If this throws or finds
                // nothing, the callback still runs before the coroutine ends.
                clips = Resources.LoadAll(folder, typeof(AudioClip));
            }
            catch (Exception ex)
            {
                Debug.LogError($"预加载声音资源目录[{folder}]失败：{ex.GetBaseException().Message}");
                callback?.Invoke();
                yield break;
            }
            if (clips.IsNullOrBlank())
            {
                Debug.LogWarning($"[{folder}]没有声音资源");
                callback?.Invoke();
                yield break;
            }
            foreach (var item in clips)
            {
                AudioClip clip = item as AudioClip;
                if (clip == null)
                {
                    continue;
                }
                // The asset name becomes the key, lower-cased, so a clip named Jump plays with key
                // "jump" or "Jump".
                string key = item.name.ToLower();
                if (mAudioClips.ContainsKey(key))
                {
                    mAudioClips[key] = clip;
                }
                else
                {
                    mAudioClips.Add(key, clip);
                }
                yield return null;
            }
            callback?.Invoke();
        }

        private void PlayBackgroundMusic()
        {
            if (!mEnabledBackgroundMusic || mCurrentBackgroundKey.IsNullOrBlank())
            {
                return;
            }
            if (mBackgroundMusicSource == null)
            {
                // The source is created on the manager's own GameObject and set to loop, so one
                // source serves every background track.
                mBackgroundMusicSource = gameObject.AddComponent<AudioSource>();
                mBackgroundMusicSource.loop = true;
            }
            else if (mBackgroundMusicSource.isPlaying)
            {
                // Stopping first lets a track switch restart cleanly, and it means a missing clip
                // below leaves silence rather than the old track.
                mBackgroundMusicSource.Stop();
            }
            if (mBackgroundMusicSource.volume != mBackgroundMusicVolume)
            {
                mBackgroundMusicSource.volume = mBackgroundMusicVolume;
            }

            AudioClip clip = null;
            if (!mAudioClips.TryGetValue(mCurrentBackgroundKey, out clip))
            {
                Debug.LogWarning($"播放背景音乐失败：尚未预加载声音资源[{mCurrentBackgroundKey}]");
                return;
            }
            mBackgroundMusicSource.clip = clip;
            mBackgroundMusicSource.Play();
        }

        private void StopBackgroundMusic()
        {
            if (mBackgroundMusicSource == null)
            {
                return;
            }
            mBackgroundMusicSource.Stop();
        }

        private void PlaySFXAudio(string key, bool cache, bool cancelWhenPlaying, Action onCompleted)
        {
            // If the key is already playing and cancelWhenPlaying is set, this returns without
            // calling onCompleted. This check runs before the enabled check.
            if (mPlayingSFX.ContainsKey(key) && cancelWhenPlaying)
            {
                // 音效正在播放中
                return;
            }
            if (!mEnabledSFX)
            {
                // When effects are off, callers continue as if the sound had finished.
                onCompleted?.Invoke();
                return;
            }
            AudioClip clip = null;
            GameObject go = null;
            // Cached objects are named audio.sfx.<key> so they can be found again. Uncached ones
            // get a GUID suffix, as in audio.sfx.jump.<guid>, so each play has its own object.
            string goName = $"audio.sfx.{key}";
            if (!cache)
            {
                goName = $"{goName}.{Guid.NewGuid()}";
            }
            // 播放声音需要构建一个新的 GameObject ，并绑定 AudioSource
            // AudioSource 不能直接被利用，清理声音资源时需要销毁 GameObject
            if (cache)
            {
                go = mCacheSFX.FirstOrDefault(x => x.name == goName);
            }
            if (go == null)
            {
                go = new GameObject(goName);
                // Parenting under the manager object makes effects persist across scene loads
                // along with it.
                go.transform.SetParent(mGameObject.transform);
                // 如果是短音效，且会重复播放，则缓存构建后的GameObject，跳过重复构建过程
                if (cache)
                {
                    mCacheSFX.Add(go);
                }
            }
            var audio = go.GetComponent<AudioSource>();
            if (audio == null)
            {
                audio = go.AddComponent<AudioSource>();
            }
            // A reused cached object still holds the clip from its first play, so the lookup below
            // runs only for a fresh AudioSource. A clip replaced later by PreLoad doesn't reach
            // that object until DestroySFX removes it.
            clip = audio.clip;
            audio.volume = mSFXVolume;
            if (clip == null)
            {
                if (!mAudioClips.TryGetValue(key, out clip))
                {
                    Debug.LogWarning($"播放音效失败：尚未预加载声音资源[{key}]");
                    // Nothing plays: a one-shot object goes at once and the waiter is called.
                    if (!cache)
                    {
                        Destroy(go);
                    }
                    onCompleted?.Invoke();
                    return;
                }
                // 将声音资源绑定到 AudioSource 组件
                audio.clip = clip;
            }
            audio.Play();
            // The key is marked as playing only once, and OnPlayCompleted clears it after this
            // play's clip length.
            if (!mPlayingSFX.ContainsKey(key))
            {
                mPlayingSFX.Add(key, 1);
            }
            // 在音效播放完毕后销毁对象
            StartCoroutine(OnPlayCompleted(go, clip.length, key, cache, onCompleted));
        }

        private IEnumerator OnPlayCompleted(GameObject go, float seconds, string key, bool cache, Action onCompleted)
        {
            // Waits for the clip length in seconds rather than for the source to stop.
            yield return new WaitForSeconds(seconds);
            mPlayingSFX.Remove(key);
            if (!cache)
            {
                // Uncached objects were never in mCacheSFX, so this removal does nothing. Only
                // uncached objects are destroyed here, and cached ones stay for reuse.
                mCacheSFX.Remove(go);
                Destroy(go);
            }
            onCompleted?.Invoke();
        }

        private void StopSFXAudio()
        {
            foreach(var go in mCacheSFX)
            {
                var audio = go.GetComponent<AudioSource>();
                if (audio != null && audio.isPlaying)
                {
                    audio.Stop();
                }
            }
        }

        private IEnumerator DestroySFXAudio(string[] keys)
        {
            foreach (var item in keys)
            {
                // Rebuilds the cached-object name from PlaySFXAudio, so only cached effects match
                // and GUID-named ones are left alone.
                string key = $"audio.sfx.{item?.ToLower()}";
                var go = mCacheSFX.FirstOrDefault(x => x.name == key);
                if (go == null)
                {
                    continue;
                }
                var audio = go.GetComponent<AudioSource>();
                if (audio != null)
                {
                    audio.Stop();
                }
                mCacheSFX.Remove(go);
                Destroy(go);
                yield return null;
            }
        }

        private void OnDestroy()
        {
            try
            {
                // The flags are cleared first so nothing restarts playback during teardown. Any
                // exception in this block is swallowed.
                mEnabledBackgroundMusic = false;
                mEnabledSFX = false;
                ReleaseAudioSource(mBackgroundMusicSource);
                foreach (var go in mCacheSFX)
                {
                    var audio = go?.GetComponent<AudioSource>();
                    if (audio != null)
                    {
                        ReleaseAudioSource(audio);
                    }
                }
                mCacheSFX?.Clear();
                mCacheSFX = null;
                mAudioClips?.Clear();
                mAudioClips = null;
            }
            catch
            {

            }
        }

        private void ReleaseAudioSource(AudioSource audio)
        {
            if (audio == null)
            {
                return;
            }
            if (audio.isPlaying)
            {
                audio.Stop();
            }
            Destroy(audio);
        }

        private void OnApplicationQuit()
        {
            // After this, the next Manager access builds a fresh manager and GameObject.
            Destroy(Manager);
            Destroy(mGameObject);
            mManager = null;
            mGameObject = null;
        }

    }
}
