// Stand-in for the voice SDK (IGCloudVoice, GCloudVoiceMode and its engine class): records to a
// file, "uploads" by keeping the file under a new id in a folder that stands in for the voice
// server, downloads by id and plays by reporting completion. Callbacks fire from Poll, as the
// SDK's do.
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Each call that succeeds queues its callback as a closure, and Poll runs the queue in order
/// unless Pause is in effect, so a caller must keep polling to hear back. StartRecording writes an
/// empty file and StopRecording fills it with the elapsed seconds. Reading Store creates its folder
/// each time.
/// </summary>
public enum GCloudVoiceMode { RealTime = 0, Messages = 1, Translation = 2 }

public interface IGCloudVoice
{
    enum GCloudVoiceCompleteCode
    {
        GV_ON_MESSAGE_KEY_APPLIED_SUCC = 7,
        GV_ON_MESSAGE_KEY_APPLIED_TIMEOUT = 8,
        GV_ON_UPLOAD_RECORD_DONE = 11,
        GV_ON_UPLOAD_RECORD_ERROR = 12,
        GV_ON_DOWNLOAD_RECORD_DONE = 13,
        GV_ON_DOWNLOAD_RECORD_ERROR = 14,
        GV_ON_PLAYFILE_DONE = 21,
    }
    delegate void ApplyMessageKeyCompleteHandler(GCloudVoiceCompleteCode code);
    delegate void UploadReccordFileCompleteHandler(GCloudVoiceCompleteCode code, string filepath, string fileid);
    delegate void DownloadRecordFileCompleteHandler(GCloudVoiceCompleteCode code, string filepath, string fileid);
    delegate void PlayRecordFilCompleteHandler(GCloudVoiceCompleteCode code, string filepath);

    event ApplyMessageKeyCompleteHandler OnApplyMessageKeyComplete;
    event UploadReccordFileCompleteHandler OnUploadReccordFileComplete;
    event DownloadRecordFileCompleteHandler OnDownloadRecordFileComplete;
    event PlayRecordFilCompleteHandler OnPlayRecordFilComplete;

    int SetAppInfo(string appID, string appKey, string openID);
    int SetMode(GCloudVoiceMode mode);
    int Init();
    int Poll();
    int Pause();
    int Resume();
    int ApplyMessageKey(int msTimeout);
    int StartRecording(string filePath);
    int StopRecording();
    int UploadRecordedFile(string filePath, int msTimeout);
    int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout);
    int PlayRecordedFile(string downloadFilePath);
    int OpenMic();
    int CloseMic();
    int OpenSpeaker();
    int CloseSpeaker();
}

namespace WelvaBex.Voice
{
    public class GCloudVoiceEngine : IGCloudVoice
    {
        /// <summary>The folder that stands in for the voice server (GCLOUDVOICE_STORE, else a temp folder).</summary>
        public static string Store
        {
            get
            {
                var d = Environment.GetEnvironmentVariable("GCLOUDVOICE_STORE") ?? Path.Combine(Path.GetTempPath(), "gcloudvoice");
                Directory.CreateDirectory(d);
                return d;
            }
        }

        readonly Queue<Action> mPending = new Queue<Action>();
        bool mInit, mPaused;
        string mRecording;
        DateTime mRecordStart;

        public event IGCloudVoice.ApplyMessageKeyCompleteHandler OnApplyMessageKeyComplete;
        public event IGCloudVoice.UploadReccordFileCompleteHandler OnUploadReccordFileComplete;
        public event IGCloudVoice.DownloadRecordFileCompleteHandler OnDownloadRecordFileComplete;
        public event IGCloudVoice.PlayRecordFilCompleteHandler OnPlayRecordFilComplete;

        public int SetAppInfo(string appID, string appKey, string openID) => 0;
        public int SetMode(GCloudVoiceMode mode) => 0;
        public int Init() { mInit = true; return 0; }
        public int Pause() { mPaused = true; return 0; }
        public int Resume() { mPaused = false; return 0; }

        public int Poll()
        {
            if (mPaused) return 0;
            while (mPending.Count > 0) mPending.Dequeue()();
            return 0;
        }

        public int ApplyMessageKey(int msTimeout)
        {
            if (!mInit) return 1;
            mPending.Enqueue(() => OnApplyMessageKeyComplete?.Invoke(IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_MESSAGE_KEY_APPLIED_SUCC));
            return 0;
        }

        public int StartRecording(string filePath)
        {
            mRecording = filePath;
            mRecordStart = DateTime.Now;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            File.WriteAllText(filePath, "");
            return 0;
        }

        public int StopRecording()
        {
            if (mRecording == null) return 1;
            File.WriteAllText(mRecording, $"voice {(DateTime.Now - mRecordStart).TotalSeconds:F1}s");
            mRecording = null;
            return 0;
        }

        public int UploadRecordedFile(string filePath, int msTimeout)
        {
            if (!File.Exists(filePath)) return 1;
            var id = Guid.NewGuid().ToString("N");
            File.Copy(filePath, Path.Combine(Store, id));
            mPending.Enqueue(() => OnUploadReccordFileComplete?.Invoke(IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_UPLOAD_RECORD_DONE, filePath, id));
            return 0;
        }

        public int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout)
        {
            var src = Path.Combine(Store, fileID ?? "");
            var ok = File.Exists(src);
            if (ok)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(downloadFilePath)));
                File.Copy(src, downloadFilePath, true);
            }
            mPending.Enqueue(() => OnDownloadRecordFileComplete?.Invoke(ok ? IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_DONE : IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_ERROR, downloadFilePath, fileID));
            return 0;
        }

        public int PlayRecordedFile(string downloadFilePath)
        {
            if (!File.Exists(downloadFilePath)) return 1;
            mPending.Enqueue(() => OnPlayRecordFilComplete?.Invoke(IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_PLAYFILE_DONE, downloadFilePath));
            return 0;
        }

        /// <summary>
        /// These return 0 and do nothing, where the SDK opens or closes the microphone or speaker.
        /// </summary>
        public int OpenMic() => 0;
        public int CloseMic() => 0;
        public int OpenSpeaker() => 0;
        public int CloseSpeaker() => 0;
    }
}
