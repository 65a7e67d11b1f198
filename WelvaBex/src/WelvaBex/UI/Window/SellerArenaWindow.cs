/*
 * Detail window for a seller arena, whose join and quit buttons follow the arena state.
 * SetWindowData stores the detail from the window message and must run before either button is
 * clicked, because both read mDetail. A successful join or quit reply updates the stored state on
 * the main thread and refreshes the buttons. A failure only shows the error.
 */
using SoldaRex.UI;
using WelvaBex.Arena;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
  public sealed class SellerArenaWindow : WindowBase
  {
    public Button BtnJoin;

    public Button BtnQuit;

    public Text Title;

    private SellerArenaDetail mDetail;

    public void SetWindowData(UIWindowControllerMessage msg)
    {
      mDetail = (SellerArenaDetail)msg.Data;
      // A null payload leaves the title and the buttons unchanged.
      if (mDetail == null) return;
      Title.text = mDetail.ArenaName;
      OnStateChanged();
    }

    public void OnJoinClick()
    {
      GameManager.PlayButtonSFX();
      ArenaManager.JoinSeller(mDetail.ArenaId, mDetail.TableId, mDetail.RoomId,r =>
      {
        InvokeOnMainThread(() =>
        {
          if (!r.IsSuccess)
          {
            UIMessageBox.ShowMessageBox("错误", r.ErrorMessage);
            return;
          }

          mDetail.State = ArenaState.Joined;
          OnStateChanged();
        });
      });
    }

    public void OnQuitClick()
    {
      GameManager.PlayButtonSFX();
      ArenaManager.QuitSeller(mDetail.ArenaId, mDetail.TableId, mDetail.RoomId,r =>
      {
        InvokeOnMainThread(() =>
        {
          if (!r.IsSuccess)
          {
            UIMessageBox.ShowMessageBox("错误", r.ErrorMessage);
            return;
          }

          mDetail.State = ArenaState.Normal;
          OnStateChanged();
        });
      });
    }

    /// <summary>
    /// Started hides both buttons, Joined shows only quit, and any other state, such as Normal,
    /// shows only join.
    /// </summary>
    private void OnStateChanged()
    {
      switch (mDetail.State)
      {
        case ArenaState.Started:
          {
            BtnJoin.gameObject.SetActive(false);
            BtnQuit.gameObject.SetActive(false);
            break;
          }
        case ArenaState.Joined:
          {
            BtnJoin.gameObject.SetActive(false);
            BtnQuit.gameObject.SetActive(true);
            break;
          }
        default:
          {
            BtnJoin.gameObject.SetActive(true);
            BtnQuit.gameObject.SetActive(false);
            break;
          }
      }
    }

  }
}
