/*
 * Switches the promotion window among four child views according to the progress state it is
 * given. UpdateProgress does nothing once the window is destroyed. Otherwise it logs the progress
 * as JSON, shows exactly the child view that matches the state, hides the other three, and passes
 * the matching part of the progress to that view's Bind. The eliminated, promoted and prized
 * states also play a sound effect, and an unknown state hides all four views.
 */
using WelvaBex.Arena;
using SoldaRex;
using UnityEngine;

namespace WelvaBex.UI.Window
{
    /// <summary>
    /// 晋级窗口（父级）
    /// </summary>
    public sealed class ArenaPromotionWindow : WindowBase
    {
        public ArenaWaitingView WaitingView;
        public ArenaEliminatedView EliminatedView;
        public ArenaPromotedView PromotedView;
        public ArenaPrizeView PrizeView;

        public void UpdateProgress(PromotionProgressInfo info)
        {
            // Skips all work once IsDestroy is set, so no child view is touched after that.
            if (IsDestroy)
            {
                return;
            }

            // Each case sets all four views' active state, not just the one it shows, so a switch
            // from any earlier state leaves at most one view visible.
            switch (info.State)
            {
                case ArenaPromotionState.Waiting:
                    Debug.Log("更新进度[等待晋级]：" + JsonUtils.ToJson(info));
                    WaitingView.gameObject.SetActive(true);
                    EliminatedView.gameObject.SetActive(false);
                    PromotedView.gameObject.SetActive(false);
                    PrizeView.gameObject.SetActive(false);
                    // The tips text is passed along with the waiting data; in
                    // ArenaWaitingView.Bind a non-null tips text takes precedence over the waiting
                    // data's own tips.
                    WaitingView.Bind(info.WaitforPromotion, info.TipsText);
                    break;
                case ArenaPromotionState.Eliminated:
                    Debug.Log("更新进度[淘汰]：" + JsonUtils.ToJson(info));
                    AudioManager.PlaySFX("game_over");
                    WaitingView.gameObject.SetActive(false);
                    EliminatedView.gameObject.SetActive(true);
                    PromotedView.gameObject.SetActive(false);
                    PrizeView.gameObject.SetActive(false);
                    EliminatedView.Bind(info.Elimination);
                    break;
                case ArenaPromotionState.Promoted:
                    Debug.Log("更新进度[成功晋级]：" + JsonUtils.ToJson(info));
                    AudioManager.PlaySFX("game_win");
                    WaitingView.gameObject.SetActive(false);
                    EliminatedView.gameObject.SetActive(false);
                    PromotedView.gameObject.SetActive(true);
                    PrizeView.gameObject.SetActive(false);
                    PromotedView.Bind(info.Promotion, info.TipsText);
                    break;
                case ArenaPromotionState.Prized:
                    Debug.Log("更新进度[发奖]：" + JsonUtils.ToJson(info));
                    AudioManager.PlaySFX("game_win");
                    WaitingView.gameObject.SetActive(false);
                    EliminatedView.gameObject.SetActive(false);
                    PromotedView.gameObject.SetActive(false);
                    PrizeView.gameObject.SetActive(true);
                    PrizeView.Bind(info.Prize);
                    break;
                // States outside the four listed hide every view and bind nothing.
                default:
                    Debug.Log("更新进度[未知]：" + JsonUtils.ToJson(info));
                    WaitingView.gameObject.SetActive(false);
                    EliminatedView.gameObject.SetActive(false);
                    PromotedView.gameObject.SetActive(false);
                    PrizeView.gameObject.SetActive(false);
                    break;
            }
        }
    }
}
