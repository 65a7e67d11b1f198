/*
 * Settings panel that ties three toggles to GameManager's music, sound-effect and vibrate flags.
 */
using WelvaBex.UI;
using UnityEngine;
using SoldaRex.UI;

namespace WelvaBex.UI.Window
{
  public sealed class SettingsWindow: WindowBase
  {
    public ToggleView MusicView;

    public ToggleView SFXView;

    public ToggleView VibrateView;

    /// <summary>
    /// The toggles get their values before the handlers are attached, so this setup does not write
    /// back through OnValueChanged. OnDisable removes the handlers, so enabling the panel again
    /// does not subscribe them twice.
    /// </summary>
    private void OnEnable()
    {
      MusicView.IsOn = GameManager.EnableBackgroundMusic;
      SFXView.IsOn = GameManager.EnableSFX;
      VibrateView.IsOn = GameManager.EnableVibrate;

      MusicView.ValueChanged += OnValueChanged;
      SFXView.ValueChanged += OnValueChanged;
      VibrateView.ValueChanged += OnValueChanged;
    }

    private void OnDisable()
    {
      MusicView.ValueChanged -= OnValueChanged;
      SFXView.ValueChanged -= OnValueChanged;
      VibrateView.ValueChanged -= OnValueChanged;
    }

    private void OnValueChanged(ToggleView obj)
    {
      if (obj == MusicView)
      {
        GameManager.EnableBackgroundMusic = obj.IsOn;
      }
      else if (obj == SFXView)
      {
        GameManager.EnableSFX = obj.IsOn;
      }
      else if (obj == VibrateView)
      {
        GameManager.EnableVibrate = obj.IsOn;
      }
    }
  }
}
