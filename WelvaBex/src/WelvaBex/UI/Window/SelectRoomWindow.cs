/*
 * Room menu that shows either a create button or a restore button, depending on whether a table id
 * is saved under the myCreateTableId preference. Restore asks the hall to resume that table. If
 * that fails, the saved id is deleted, the buttons switch back to create, and an error box offers
 * to open the create window.
 */
using SoldaRex;
using SoldaRex.UI;
using UnityEngine;

namespace WelvaBex.UI.Window
{
  public sealed class SelectRoomWindow : WindowBase
  {
    public GameObject CreateButtonView;

    public GameObject RestoreButtonView;

    private void OnEnable()
    {
      // A missing key reads as an empty string, which counts as blank, so the create button is
      // shown.
      var tableId = PlayerPrefs.GetString("myCreateTableId");
      if (tableId.IsNullOrBlank())
      {
        if(!CreateButtonView.activeSelf) CreateButtonView.SetActive(true);
        if (RestoreButtonView.activeSelf) RestoreButtonView.SetActive(false);
      }
      else
      {
        if (CreateButtonView.activeSelf) CreateButtonView.SetActive(false);
        if(!RestoreButtonView.activeSelf) RestoreButtonView.SetActive(true);
      }
    }

    public void OnCreateClick()
    {
      GameManager.PlayButtonSFX();
      UIWindowController.CreateWindow("CreateRoomWindow");
    }

    public void OnJoinClick()
    {
      GameManager.PlayButtonSFX();
      UIWindowController.CreateWindow("JoinRoomWindow");
    }

    public void OnRestoreClick()
    {
      GameManager.PlayButtonSFX();

      var tableId = PlayerPrefs.GetString("myCreateTableId");
      if (tableId.IsNullOrBlank())
      {
        OnCreateClick();
      }
      else
      {
        var loading =  LoadingWindow.Show("正在加入房间......");

        // Only failure is handled here; on success the loading window stays open.
        Scene.Hall.HallBusiness.ResumeTable(tableId, r =>
        {
          InvokeOnMainThread(() =>
          {
            if (!r.IsSuccess)
            {
              PlayerPrefs.DeleteKey("myCreateTableId");
              if (!CreateButtonView.activeSelf) CreateButtonView.SetActive(true);
              if (RestoreButtonView.activeSelf) RestoreButtonView.SetActive(false);
              loading.CloseWindow();
              UIMessageBox.ShowMessageBox("错误", r.ErrorMessage, new MessageBoxButtonData("确定", data => OnCreateClick()));
            }
          });
        });
      }

      
    }
  }
}
