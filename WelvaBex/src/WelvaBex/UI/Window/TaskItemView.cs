/*
 * One row of the task list. Bind fills in the name, text, progress and rewards from a task, or
 * clears and hides everything when the task is null. The button passes the task's action string to
 * GameActionHandler.
 */
using WelvaBex.Scene.Hall;
using UnityEngine.UI;
using UnityEngine;
using SoldaRex;
using SoldaRex.GameActions;

namespace WelvaBex.UI.Window
{
  public sealed class TaskItemView : MonoBehaviour
  {
    public Text NameView;

    public Text TextView;

    public Text NumView;

    public GameObject CardView;

    public Text CardValueView;

    public GameObject LongdouView;

    public Text LongdouValueView;

    public GameObject MoneyView;

    public Text MoneyValueView;

    public GameObject BtnGoto;

    public GameObject BtnRecive;


    private TaskInfo mTaskInfo;

    public void Bind(TaskInfo info)
    {
      mTaskInfo = info;

      if (info == null)
      {
        NameView.text = null;
        TextView.text = null;
        NumView.text = null;
        CardView.SetActive(false);
        LongdouView.SetActive(false);
        MoneyView.SetActive(false);
        BtnGoto.SetActive(false);
        BtnRecive.SetActive(false);
        return;
      }

      NameView.text = info.Name;
      TextView.text = info.Text;
      // Shows progress as done over total; for example, Num 3 and Count 5 show (3/5).
      NumView.text = string.Format("({0}/{1})", info.Num, info.Count);

      CardValueView.text = string.Format("x{0}", info.Card);
      // Each reward row is shown only for a positive amount, although its text is set either way.
      CardView.SetActive(info.Card > 0);

      LongdouValueView.text = string.Format("x{0}", info.Longdou);
      LongdouView.SetActive(info.Longdou > 0);

      MoneyValueView.text = string.Format("x{0}", info.Money);
      MoneyView.SetActive(info.Money > 0);

      // ButtonType 0 shows the go-to button, 1 shows the receive button, and any other value shows
      // neither.
      BtnGoto.SetActive(info.ButtonType == 0);
      BtnRecive.SetActive(info.ButtonType == 1);
    }

    public void OnButtonClick()
    {
      GameManager.PlayButtonSFX();
      // Does nothing when no task is bound or the task has no action.
      if (mTaskInfo == null || mTaskInfo.ButtonAction.IsNullOrBlank())
        return;
      GameActionHandler.Analysis(mTaskInfo.ButtonAction);
    }

  }
}
