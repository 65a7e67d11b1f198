/*
 * Wraps a voice engine from AppContext.VoiceEngineProvider for recorded voice messages. It applies
 * for a message key, records to a fixed file and uploads it, and it downloads, plays and then
 * deletes received clips. Results come back through engine completion handlers, which raise this
 * class's events. Every operation except starting the engine is refused with a warning until the
 * key has been applied. The engine is polled every frame and paused with the app, and the
 * component lives on the MainThreadHandler object.
 */
using SoldaRex.UI;
using System;
using System.IO;
using UnityEngine;

namespace SoldaRex.Voice
{
    /// <summary>
    /// 语音管理器
    /// </summary>
    public class VoiceManager : MonoBehaviour
    {
        #region Attribute
        /// <summary>
        /// 连接超时
        /// </summary>
        private const int APPLY_TIMEOUT = 8000;

        /// <summary>
        /// 上传超时
        /// </summary>
        private const int UPLOAD_TIMEOUT = 60000;

        /// <summary>
        /// Created on the first StartVoiceEngine call and kept for the component's lifetime.
        /// </summary>
        private IGCloudVoice mVoiceEngine;
        private string mAppId;
        private string mAppKey;
        private string mOpenId;
        /// <summary>
        /// Set only by the key-apply callback; true means the engine may record, upload and
        /// download.
        /// </summary>
        private bool mIsAuthKey = false;
        private string mVoicePath;
        /// <summary>
        /// Every recording uses this one path, so a new recording replaces the previous file.
        /// </summary>
        private string mRecordingFileName;
        /// <summary>
        /// Wall-clock times bracketing the last recording; both StopRecording and the upload
        /// callback derive the duration from them.
        /// </summary>
        private DateTime mStartRecordingTime;
        private DateTime mEndRecordingTime;
        /// <summary>
        /// 最小录音时间单位s
        /// </summary>
        public double MinVoiceTime { get; set; } = 2;
        #endregion

        #region Event
        public event Action Starting;
        public event Action<bool> Started;
        public event Action<bool, string, string, double> Uploaded;
        public event Action<bool, string, string> Downloaded;
        public event Action<string> VoicePlayStart;
        public event Action<string> VoicePlayEnd;
        #endregion

        #region Method

        /// <summary>
        /// 清除缓存
        /// </summary>
        public static void ClearCache()
        {
            try
            {
                // Deletes every file in the voice folder, including the current recording. A
                // missing folder or a file that cannot be deleted ends the loop, and the error is
                // discarded.
                var cacheFiles = Directory.GetFiles($"{Application.persistentDataPath}/voice/");
                if (!DataValidator.IsNullOrBlank(cacheFiles))
                {
                    foreach (var cacheFile in cacheFiles)
                    {
                        File.Delete(cacheFile);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 创建语音管理器
        /// </summary>
        public static VoiceManager CreateInstance(string appId, string appKey, string openId)
        {
            // Returns null if MainThreadHandler is not initialized; a second call reuses the
            // attached component and only overwrites its app id, key and open id.
            var manager = MainThreadHandler.AddComponent<VoiceManager>();
            if (manager == null)
            {
                return null;
            }
            manager.mAppId = appId;
            manager.mAppKey = appKey;
            manager.mOpenId = openId;

            Debug.Log($"VoiceManager.CreateInstance:appid={appId}, openId={openId}");
            return manager;
        }

        private void Awake()
        {
            this.mIsAuthKey = false;
            // Uses the same folder as ClearCache, created here so recordings and downloads have
            // somewhere to write.
            this.mVoicePath = $"{Application.persistentDataPath}/voice/";
            if (!Directory.Exists(mVoicePath))
            {
                Directory.CreateDirectory(mVoicePath);
            }
            mRecordingFileName = $"{mVoicePath}recording.dat";
        }

        private void Update()
        {
            if (this.mVoiceEngine != null)
            {
                // Poll runs every frame while an engine exists.
                this.mVoiceEngine.Poll();
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                // Pause and resume are forwarded to the engine when the app is backgrounded or
                // returns.
                this.mVoiceEngine?.Pause();
                return;
            }
            mVoiceEngine?.Resume();
        }

        public void Release()
        {
            UnityEngine.Object.Destroy(this);
            MainThreadHandler.DestroyComponent<VoiceManager>();
            this.mVoiceEngine = null;
        }
        #endregion

        #region Operator
        public void StartVoiceEngine()
        {
            Starting?.Invoke();
            // Once the key is applied, later calls report success at once without touching the
            // engine.
            if (this.mIsAuthKey)
            {
                Started?.Invoke(true);
                return;
            }

            if (mVoiceEngine == null)
            {
                // Without a provider, or if it returns null, the method logs and returns without
                // raising Started, and a later call tries the provider again.
                mVoiceEngine = AppContext.VoiceEngineProvider?.Invoke();
                if (mVoiceEngine == null)
                {
                    Debug.LogError("未指定语音引擎提供者[AppContext.VoiceEngineProvider]");
                    return;
                }
                // App info and mode are set before Init, and the completion handlers are attached
                // once, together with the engine.
                this.mVoiceEngine.SetAppInfo(this.mAppId, this.mAppKey, this.mOpenId);
                this.mVoiceEngine.SetMode(GCloudVoiceMode.Messages);
                this.mVoiceEngine.Init();
                this.mVoiceEngine.OnApplyMessageKeyComplete += new IGCloudVoice.ApplyMessageKeyCompleteHandler(this.OnApplyMessageKeyComplete);
                this.mVoiceEngine.OnUploadReccordFileComplete += new IGCloudVoice.UploadReccordFileCompleteHandler(this.OnUploadReccordFileComplete);
                this.mVoiceEngine.OnDownloadRecordFileComplete += new IGCloudVoice.DownloadRecordFileCompleteHandler(this.OnDownloadRecordFileComplete);
                this.mVoiceEngine.OnPlayRecordFilComplete += new IGCloudVoice.PlayRecordFilCompleteHandler(this.OnPlayRecordFileComplete);
            }
            // The result arrives through OnApplyMessageKeyComplete, which raises Started.
            mVoiceEngine.ApplyMessageKey(APPLY_TIMEOUT);
        }

        public void StartRecording()
        {
            if (!this.mIsAuthKey)
            {
                Debug.LogWarning("VoiceManager[StartRecording]：语音尚未初始化成功");
                return;
            }
            // Each operation sets Messages mode again before calling the engine.
            this.mVoiceEngine.SetMode(GCloudVoiceMode.Messages);
            this.mVoiceEngine.StartRecording(this.mRecordingFileName);
            this.mStartRecordingTime = DateTime.Now;
            Debug.Log("VoiceManager[StartRecording]：开始录音..........");
        }

        public RecordResult StopRecording(bool autoSend = true)
        {
            if (!this.mIsAuthKey)
            {
                Debug.LogWarning("VoiceManager[StopRecording]：语音尚未初始化成功");
                return RecordResult.UnInit;
            }
            this.mVoiceEngine.SetMode(GCloudVoiceMode.Messages);
            this.mVoiceEngine.StopRecording();
            this.mEndRecordingTime = DateTime.Now;
            // Example: starting and stopping 1.5 seconds apart is below the default MinVoiceTime
            // of 2, so UnderTime is returned and nothing is uploaded.
            var duration = (mEndRecordingTime - mStartRecordingTime).TotalSeconds;

            Debug.Log($"VoiceManager[StopRecording]：结束录音[{duration}s]！");

            if (duration < MinVoiceTime)
            {
                Debug.LogWarning("VoiceManager[StopRecording]：录音时间太短");
                return RecordResult.UnderTime;
            }

            // The length check runs first, so a short recording returns UnderTime even if the file
            // is missing.
            if (!File.Exists(mRecordingFileName))
            {
                Debug.LogWarning("VoiceManager[StopRecording]：自动发送语音失败，录音文件不存在");
                return RecordResult.RecordFileNotFound;
            }
            if (autoSend)
            {
                // Success here means only that the upload was started; the outcome comes through
                // Uploaded.
                UploadVoiceMessage();
            }
            return RecordResult.Success;
        }

        public void UploadVoiceMessage()
        {
            if (!this.mIsAuthKey)
            {
                Debug.LogWarning("VoiceManager[SendVoiceMessage]：语音尚未初始化成功");
                return;
            }

            this.mVoiceEngine.SetMode(GCloudVoiceMode.Messages);
            // Sends whatever is at the recording path, so calling this after an UnderTime result
            // still uploads that short clip.
            var code = this.mVoiceEngine.UploadRecordedFile(this.mRecordingFileName, UPLOAD_TIMEOUT);
            Debug.Log($"VoiceManager[SendVoiceMessage]：开始上传语音消息[code={code}]");
        }

        public void DownloadVoiceMessage(string fileId)
        {
            if (!this.mIsAuthKey)
            {
                Debug.LogWarning("VoiceManager[StopRecording]：语音尚未初始化成功");
                return;
            }
            // Each download gets its own file named after the fileId, and it reuses the upload
            // timeout.
            string voicePath = $"{mVoicePath}{fileId}.dat";
            this.mVoiceEngine.SetMode(GCloudVoiceMode.Messages);
            this.mVoiceEngine.DownloadRecordedFile(fileId, voicePath, UPLOAD_TIMEOUT);
            Debug.Log($"VoiceManager[PlayVoiceMessage]：开始下载语音{fileId}");
        }

        /// <summary>
        /// Mic and speaker switches are refused like the rest until the key is applied.
        /// </summary>
        public void SetMic(bool enable)
        {
            if (!this.mIsAuthKey)
            {
                Debug.LogWarning("VoiceManager[SetMic]：语音尚未初始化成功");
                return;
            }
            if (enable)
            {
                this.mVoiceEngine.OpenMic();
                return;
            }
            this.mVoiceEngine.CloseMic();
        }

        public void SetSpeaker(bool enable)
        {
            if (!this.mIsAuthKey)
            {
                Debug.LogWarning("VoiceManager[SetSpeaker]：语音尚未初始化成功");
                return;
            }
            if (enable)
            {
                this.mVoiceEngine.OpenSpeaker();
                return;
            }
            this.mVoiceEngine.CloseSpeaker();
        }
        #endregion

        #region Private Method
        private void OnApplyMessageKeyComplete(IGCloudVoice.GCloudVoiceCompleteCode code)
        {
            Debug.Log($"VoiceManager[OnApplyMessageKeyComplete]:{code}");
            // Any code other than success leaves this false, and a later StartVoiceEngine call
            // applies again.
            this.mIsAuthKey = code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_MESSAGE_KEY_APPLIED_SUCC;
            Started?.Invoke(this.mIsAuthKey);
        }

        private void OnPlayRecordFileComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath)
        {
            // VoicePlayEnd fires before the played file is deleted; a failed delete is only
            // logged.
            VoicePlayEnd?.Invoke(filepath);
            if (!DataValidator.IsNullOrBlank(filepath))
            {
                try
                {
                    File.Delete(filepath);
                    Debug.Log($"VoiceManager[OnPlayRecordFileComplete]：成功删除语音消息文件[path={filepath}]");
                }
                catch (Exception ex)
                {
                    Debug.LogWarning($"VoiceManager[OnPlayRecordFileComplete]：成功语音消息文件失败[path={filepath}]，error：{ex.GetBaseException().Message}");
                }
            }
        }

        private void OnDownloadRecordFileComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath, string fileid)
        {
            Debug.Log($"VoiceManager[OnDownloadRecordFileComplete]:{code}, path={filepath}, fileId={fileid}");
            // Downloaded is raised for both outcomes; only a successful download is played, with
            // VoicePlayStart raised just before.
            var success = code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_DONE;
            Downloaded?.Invoke(success, fileid, filepath);
            if (success)
            {
                mVoiceEngine.SetMode(GCloudVoiceMode.Messages);
                VoicePlayStart?.Invoke(filepath);
                mVoiceEngine.PlayRecordedFile(filepath);
            }
        }

        private void OnUploadReccordFileComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath, string fileid)
        {
            Debug.Log($"VoiceManager[OnUploadReccordFileComplete]:{code}, path={filepath}, fileId={fileid}");
            var success = code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_UPLOAD_RECORD_DONE;
            // The duration is computed when the upload finishes, from the latest start and stop
            // times, so a recording made in the meantime changes it.
            var duration = (mEndRecordingTime - mStartRecordingTime).TotalSeconds;
            Uploaded?.Invoke(success, fileid, filepath, duration);
        }

        #endregion
    }
}
