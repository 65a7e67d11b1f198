/*
 * Row in the final summary showing a player's identity, host flag, win and loss counts, the count
 * of each winning kind, and the total score.
 */
using UnityEngine;
using UnityEngine.UI;

using SoldaRex;
using WelvaBex.Scene.GameTable;

namespace WelvaBex.Window.GameTable
{
  public class UIGameFinshPlayer:MonoBehaviour
  {
    public Text Name;
    public Text UID;
    public Image AvatarImg;
    public GameObject Master;
    public Text WinNum;
    public Text LoseNum;
    public Text ZiMoNum;
    public Text TianHuNum;
    public Text DiHuNum;
    public Text DianPaoNum;
    public Text PingHuNum;
    public ImageNum AllPlusScore;
    public ImageNum AllMinusScore;

    /// <summary>
    /// Creates the FinshPlayerItem prefab from Resources, adds it under parent and returns its
    /// component, so the prefab must carry this component.
    /// </summary>
    public static UIGameFinshPlayer Create(GameObject parent)
    {
      GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Windows/FinshPlayerItem") as GameObject);
      UIGameFinshPlayer finishPlayer = obj.GetComponent<UIGameFinshPlayer>();
      parent.AddChild(obj);
      return finishPlayer;
      
    }

    public void Bind(FinishPlayer finishPlayer)
    {
      Name.text = finishPlayer.NickName;
      UID.text = finishPlayer.Id.ToString();
      SoldaRex.ImageLoader.Load(AvatarImg, finishPlayer.Avatar);
      Master.SetActive(finishPlayer.IsMaster);
      WinNum.text = finishPlayer.WinNum.ToString();
      LoseNum.text = finishPlayer.LoseNum.ToString();
      ZiMoNum.text = finishPlayer.ZmNum.ToString();
      TianHuNum.text = finishPlayer.ThNum.ToString();
      DiHuNum.text = finishPlayer.DhNum.ToString();
      DianPaoNum.text = finishPlayer.DpNum.ToString();
      PingHuNum.text = finishPlayer.PhNum.ToString();
      // A score of zero or more goes to the plus display and a negative score to the minus
      // display. Only one display is turned on; the other keeps its prefab state.
      if (finishPlayer.Score >= 0)
      {
        AllPlusScore.gameObject.SetActive(true);
        AllPlusScore.CurrentNum = finishPlayer.Score;
      }
      else
      {
        AllMinusScore.gameObject.SetActive(true);
        AllMinusScore.CurrentNum = finishPlayer.Score;
      }
    }

    
  }
}
