/*
 * Shows the waiting-for-promotion panel. ArenaWaitingView takes the waiting info and shows either
 * a waiting message or a group of rank slots. Each ArenaWaitingRankView slot shows one player's
 * avatar, name and score; slots are filled from the player array by index, and slots without a
 * player are cleared.
 */
using WelvaBex.Arena;
using SoldaRex;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    /// <summary>
    /// 排名信息
    /// </summary>
    public sealed class ArenaWaitingRankView : MonoBehaviour
    {
        public Image AvatarView;
        public Text NickNameView;
        public ImageNum WinScoreView;
        public ImageNum LoseScoreView;

        /// <summary>
        /// 绑定
        /// </summary>
        public void Bind(WaitforPromotionPlayerInfo info)
        {
            // A null player clears avatar, name and score so an unused rank slot looks empty.
            if (info == null)
            {
                this.AvatarView.overrideSprite = null;
                this.NickNameView.text = null;
                this.WinScoreView.gameObject.SetActive(false);
                this.LoseScoreView.gameObject.SetActive(false);
                return;
            }

            ImageLoader.Load(this.AvatarView, info.Avatar);
            this.NickNameView.text = info.NickName;
            // Zero and above use the win number view, negatives the lose view; only the chosen
            // view is shown.
            if (info.Score >= 0)
            {
                this.WinScoreView.gameObject.SetActive(true);
                this.LoseScoreView.gameObject.SetActive(false);
                this.WinScoreView.CurrentNum = info.Score;
            }
            else
            {
                this.WinScoreView.gameObject.SetActive(false);
                this.LoseScoreView.gameObject.SetActive(true);
                this.LoseScoreView.CurrentNum = info.Score;
            }
        }
    }

    /// <summary>
    /// 等待晋级
    /// </summary>
    public sealed class ArenaWaitingView : MonoBehaviour
    {
        public ArenaWaitingRankView[] RankViews;
        public Text TipsTextView;
        public Text InfoTextView;
        public GameObject InfoView;
        public Text WaitforRankingView;
        public GameObject RankGroupView;

        /// <summary>
        /// 绑定
        /// </summary>
        public void Bind(WaitforPromotionInfo info, string tipsText = null)
        {
            // Without info, only the caller's tips text is shown, the progress text is cleared,
            // and the default waiting message replaces the rank group. InfoView keeps whatever
            // visibility it already had.
            if (info == null)
            {
                TipsTextView.text = tipsText;
                InfoTextView.text = null;
                WaitforRankingView.text = "等待系统确定本桌排名......";
                WaitforRankingView.gameObject.SetActive(true);
                RankGroupView.SetActive(false);
                return;
            }

            // A tips text from the caller wins over the one in the info; info.TipsText is used
            // only when the caller's text is null.
            TipsTextView.text = tipsText ?? info.TipsText;
            // A blank progress text hides the whole info block rather than showing an empty label.
            if (info.ProgressText.IsNullOrBlank())
            {
                InfoView.SetActive(false);
            }
            else
            {
                InfoView.SetActive(true);
                InfoTextView.text = info.ProgressText ?? "等待晋级";
            }

            // With no players, the info's waiting text is shown, or the default message when that
            // text is null.
            if (info.Players.IsNullOrBlank())
            {
                WaitforRankingView.text = info.WaitforRankingText ?? "等待系统确定本桌排名......";
                WaitforRankingView.gameObject.SetActive(true);
                RankGroupView.SetActive(false);
            }
            else
            {
                WaitforRankingView.gameObject.SetActive(false);
                RankGroupView.SetActive(true);
                // Slots are matched to players by index. Example: 4 slots and 3 players fill slots
                // 0 to 2 and clear slot 3; players beyond the slot count are not shown.
                for (var i = 0; i < RankViews.Length; i++)
                {
                    if (i < info.Players.Length)
                    {
                        RankViews[i].Bind(info.Players[i]);
                    }
                    else
                    {
                        RankViews[i].Bind(null);
                    }
                }
            }
        }
    }
}
