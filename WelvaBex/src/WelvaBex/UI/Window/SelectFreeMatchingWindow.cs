using System;
using System.Collections;
using SoldaRex.UI;
using UnityEngine;

namespace WelvaBex.UI.Window
{
  public sealed class SelectFreeMatchingWindow: WindowBase
  {
    /// <summary>
    /// The window hides itself before matching starts, so a failed match shows only the error box.
    /// </summary>
    public void OnQuicStartClick(string type)
    {
      GameManager.PlayButtonSFX();
      UIWindowController.SetWindowState("SelectFreeMatchingWindow", UIWindowState.Hide, null, null);

      var loading = LoadingWindow.Show("正在为您匹配游戏......");
      Scene.Hall.HallBusiness.FreeMatchingJoin(type, 0, r =>
      {
        InvokeOnMainThread( () =>
        {
          if (!r.IsSuccess)
          {
            loading.CloseWindow();
            UIMessageBox.ShowMessageBox("错误", r.ErrorMessage);
            return;
          }
          // A successful join reply does not close the loading window here; if the scene is still
          // the hall 10 seconds later, the join is treated as failed and a retry is offered. The
          // timer runs on the main-thread handler, as this window is hidden and destroyed by then.
          MainThreadHandler.StartNewCoroutine(Waitfor(10, () =>
          {
              if (AppContext.CurrentSceneName == "HallScene")
              {
                  if (loading != null)
                      loading.CloseWindow();
                  UIMessageBox.ShowMessageBox("提示", "加入游戏失败", false, null, new MessageBoxButtonData("取消",0),
                      new MessageBoxButtonData("重试",(data =>
                          {
                              // Retry re-runs the whole flow, including hiding the window and
                              // showing a new loading window.
                              OnQuicStartClick(type);;
                          }),0));
              }
          }));
          
        });
      });
    }

    private IEnumerator Waitfor(int seconds, Action callback)
    {
      yield return new WaitForSeconds(seconds);

      if (callback != null)
        callback();
    }
  }
}
