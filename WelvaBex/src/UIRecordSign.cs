/*
 * Runs a push-to-talk voice panel. Showing the object starts recording, and hiding it stops the
 * recording and uploads it. Play downloads and plays a message by its file id. When there is no
 * manager, or the manager has not reported a successful start, both entry points run the InitVoice
 * coroutine to start the engine first. OnStarted then resumes the pending request, using
 * mIsStartWithRecording and mPlayFileId to know what was asked for. Music and sound effects are
 * muted during recording and playback, and a linear 10-second progress tween ends each recording
 * by deactivating the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using SoldaRex.Voice;
using SoldaRex;
using SoldaRex.UI;
using WelvaBex;
using UnityEngine.UI;

public class UIRecordSign : MonoBehaviour
{
  /// <summary>
  /// Raised with the uploaded file id and its duration, and only after a successful upload.
  /// </summary>
  public event Action<string, double> SendVoiceMessage;

  /// <summary>
  /// 进度条
  /// </summary>
  public Image Progress;
  /// <summary>
  /// 提示文本
  /// </summary>
  public Text Tip;
  /// <summary>
  /// 语音动画
  /// </summary>
  public GameObject IconRecording;
  /// <summary>
  /// 发完语音冷却<see cref="UICoolingComponent"/>
  /// </summary>
  public UICoolingComponent VoiceComponent;

  /// <summary>
  /// openId标识
  /// </summary>
  public string OpenId { get; set; }

  private Tweener mTweener;

  private VoiceManager mVoiceManager;

  private object mLocker = new object();
  /// <summary>
  /// Set by InitVoice. It is true when StartRecording started the engine and false when Play did,
  /// and OnStarted reads it to choose between recording and downloading.
  /// </summary>
  private bool mIsStartWithRecording;
  /// <summary>
  /// True from DoStartRecording until OnDisable. It decides whether the recorder must be stopped,
  /// and stops OnStarted from starting a second recording.
  /// </summary>
  private bool mIsStartRecording;

  private string mPlayFileId;

  /// <summary>
  /// Set only from the Started callback, so after a failed start the next StartRecording or Play
  /// creates the manager again.
  /// </summary>
  private bool mIsStarted;

  /// <summary>
  /// One-shot callback for the next playback start; it is cleared after it runs.
  /// </summary>
  private Action mPlayingAction;

  public void StartRecording()
  {
    gameObject.SetActive(true);
    if (mVoiceManager == null || !mIsStarted)
      MainThreadHandler.StartNewCoroutine(InitVoice(true));
    else
    {
        Tip.text = "请说话...";
      IconRecording.SetActive(true);
      DoStartRecording();
    }
  }

  private IEnumerator InitVoice(bool isRecording)
  {
    Tip.text = "语音正在启动...";
    IconRecording.SetActive(false);

    // Waits one frame so the starting tip is shown before the old manager is released or a new one
    // is created.
    yield return 1;

    lock (mLocker)
    {
      mIsStartWithRecording = isRecording;

      // A manager that exists but has not started is released before its replacement is created.
      if(mVoiceManager != null)
      {
        mVoiceManager.Release();
        yield return 1;
      }

      var settings = AppContext.GetValue<GameSettings>("Game.Settings");
      if (settings == null)
      {
          Tip.text = "语音启动失败！";
        Debug.LogWarning("游戏缓存配置不存在");
        yield break;
      }
      if (OpenId.IsNullOrBlank())
      {
          Tip.text = "语音启动失败！";
          Debug.LogWarning("参数openId为空");
          yield break;
      }
      mVoiceManager = VoiceManager.CreateInstance(settings.VoiceAppId, settings.VoiceAppKey, OpenId);

      mVoiceManager.Starting += OnStarting;
      mVoiceManager.Started += OnStarted;

      mVoiceManager.Uploaded += OnUploaded;
      mVoiceManager.VoicePlayStart += OnPlayStart;
      mVoiceManager.VoicePlayEnd += OnPlayEnd;

      mVoiceManager.StartVoiceEngine();
    }
  }

  private void DoStartRecording()
  {
    mIsStartRecording = true;
    // Volume 0 mutes music and effects while recording; OnDisable sets them back to 1.
    SetMusicVolume(0);
    StartProgress();
    mVoiceManager.StartRecording();
  }

  public void Play(string fileId, Action onPlayAction=null)
  {
    mPlayingAction = onPlayAction;
    if (mVoiceManager == null || !mIsStarted)
    {
      // Kept so OnStarted can download it once the engine is up; another Play call made during
      // startup overwrites it.
      mPlayFileId = fileId;
      MainThreadHandler.StartNewCoroutine(InitVoice(false));
    }
    else
      mVoiceManager.DownloadVoiceMessage(fileId);
  }

  public void StopRecording()
  {
    // Deactivating the object triggers OnDisable, which does the actual stop and upload.
    gameObject.SetActive(false);
  }

  private void OnDisable()
  {
    // Killing the tween stops its completion from calling StopRecording after the panel is already
    // hidden.
    if (mTweener != null)
      mTweener.Kill();
    SetMusicVolume(1);
    // StopRecording(true) returns a result: ThrowAway shows a too-short toast, Success starts the
    // send cooldown, and any other result is only logged.
    if (mIsStartRecording && mVoiceManager != null)
    {
      var ret = mVoiceManager.StopRecording(true);
      Debug.Log("录音结束状态：" + ret);
      if(ret == RecordResult.ThrowAway)
      {
        UIGameToastController.AddToast(new GameToastData("说话时间过短"));
      }
      else if (ret == RecordResult.Success)
      {
        VoiceComponent.StartCD();
      }
    }

    mIsStartRecording = false;
  }

  void OnDestroy()
  {
    if (mVoiceManager != null)
    {
      mVoiceManager.Release();
    }
  }


  private void OnStarting()
  {
    Tip.text = "语音正在启动...";
    IconRecording.SetActive(false);
  }

  private void OnStarted(bool success)
  {
      if (mVoiceManager == null) return;
      mIsStarted = success;
      if (success)
      {
          Tip.text = "请说话...";
        IconRecording.SetActive(true);
        if (mIsStartWithRecording)
        {
          // Records only if the panel is still shown, since the user may already have let go, and
          // no recording is running.
          if(gameObject.activeSelf && !mIsStartRecording)
            DoStartRecording();
        }
        else if (!mPlayFileId.IsNullOrBlank())
          mVoiceManager.DownloadVoiceMessage(mPlayFileId);
      }
      else
      {
          Tip.text = "语音启动失败！.";
        IconRecording.SetActive(false);
      }
    
  }

  private void OnUploaded(bool success, string fileId, string filePath, double duration)
  {
    // Only an uploaded file has an id to send.
    if (success && SendVoiceMessage != null)
      {
        SendVoiceMessage(fileId, duration);
      }
  }

  private void OnPlayEnd(string filePath)
  {
      SetMusicVolume(1);
  }

  private void OnPlayStart(string obj)
  {
      SetMusicVolume(0);
    // The action is cleared after it runs, so each Play call's action runs at most once.
    if (mPlayingAction != null)
      mPlayingAction();
    mPlayingAction = null;
  }

  private void StartProgress()
  {
    Progress.fillAmount = 0;
    // Moves fillAmount from 0 to 1 linearly over 10 seconds, so after 5 seconds the bar is half
    // full. On completion it calls StopRecording, which caps a recording at 10 seconds.
    mTweener = DOTween.To(() => { return 0f; }, value =>
    {
      Progress.fillAmount = value;
    }, 1f, 10f).SetEase(Ease.Linear)
    .OnComplete(() =>
    {
        StopRecording();
    });
  }

  private void SetMusicVolume(float volume)
  {
    AudioManager.BackgroundMusicVolume = volume;
    AudioManager.SFXVolume = volume;
  }
}
