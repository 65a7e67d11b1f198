/*
 * Builds one player's row in a round result. For the winner it shows the win mark, hu count, hu
 * names and winning groups; for any other real player it shows the lose mark and fixed groups. It
 * then adds the grouped remaining cards after the separator line and, for real players, fills in
 * the name, avatar, host flag and score. An Id of 0 marks a blank placeholder row that only gets
 * cards.
 */
using SoldaRex;

using WelvaBex.Scene.GameTable;
using WelvaBex.UI.Pokers;

using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.Window.GameTable
{
  public class UIGameResultPlayer : MonoBehaviour
  {
    public Text Name;
    public Text UID;
    public Image AvatarImg;
    public GameObject Master;
    public GameObject ResultGroup;
    public GameObject Line;
    public GameObject Win;
    public Text WinScore;
    public GameObject Lose;
    public Text LoseScore;
    public ImageNum AllHuNum;
    public Text HuType;

    private int _score = 0;

    /// <summary>
    /// Setting the score turns on the win text with a plus sign for zero or more, so 5 shows +5. A
    /// negative score turns on the lose text, which carries its own minus sign, so -3 shows -3.
    /// </summary>
    private int Score
    {
      get { return _score; }
      set
      {
        _score = value;
        if (_score >= 0)
        {
          WinScore.gameObject.SetActive(true);
          WinScore.text = "+" + _score;
        }
        else
        {
          LoseScore.gameObject.SetActive(true);
          LoseScore.text = _score.ToString();
        }
      }
    }

    public void Bind(FinishPlayer finishPlayer, bool IsWinner,bool IsNoWin,bool IsKing)
    {
      if (IsWinner)
      {
        // IsNoWin hides the win mark even for the winner; each winning group is bound with the
        // player's Poker code.
        Win.SetActive(IsWinner && !IsNoWin);
        //加牌组
        AllHuNum.CurrentNum = finishPlayer.HuNum;
        if (finishPlayer.HuNames != null)
        {
            HuType.text = string.Join("     ",finishPlayer.HuNames);
        }
        foreach (HuPoker hu in finishPlayer.HuPokers)
        {
          PokerResultGroupView cPokerResultGroup = PokerResultGroupView.Create(ResultGroup);
          cPokerResultGroup.Bind(new PokerGroup(hu.Pokers), false, hu.HuNum, finishPlayer.Poker.Code);
        }
      }
      else if (finishPlayer.Id != 0)
      {
        Lose.SetActive(!IsWinner && !IsNoWin);
          if (finishPlayer.FixedPokers != null)
          {
              foreach (FixedPoker fix in finishPlayer.FixedPokers)
              {
                  PokerResultGroupView cPokerResultGroup = PokerResultGroupView.Create(ResultGroup);
                  cPokerResultGroup.Bind(new PokerGroup(fix.Pokers), false, fix.HuNum,-1);
              }
          }
      }


      // Moving the line to the end puts it after any hu or fixed groups, so the hand groups
      // created next follow it.
      Line.gameObject.transform.SetAsLastSibling();
      if (!finishPlayer.Pokers.IsNullOrBlank())
      {
          var pokers = HandsPokerView.GroupPokers(finishPlayer.Pokers);
          foreach (var pokerGroup in pokers)
          {
            PokerResultGroupView view = PokerResultGroupView.Create(ResultGroup);
            view.Bind(pokerGroup, true, 0, -1);
          }
      }

      Line.SetActive(!finishPlayer.Pokers.IsNullOrBlank() && !IsWinner && finishPlayer.Id != 0);

      if(finishPlayer.Id == 0) //结算牌型之后的空白占位
      {
        return;
      }
      Name.text = finishPlayer.NickName;
      UID.text = finishPlayer.Id.ToString();
      ImageLoader.Load(AvatarImg, finishPlayer.Avatar);
      Master.SetActive(finishPlayer.IsMaster);
      //根据分数决定是+还是-
      if (!IsNoWin||IsKing)
      {
        // The score is shown unless the round had no winner, but IsKing shows it even then.
        Score = finishPlayer.CurrentScore;
      }
    }

    

    
  }
}
