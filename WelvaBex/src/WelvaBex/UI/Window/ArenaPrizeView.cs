/*
 * Fills the tournament's final-reward screen from a FinalPrizeInfo and handles its two buttons.
 * Bind either hides every field when given null, or picks between the champion art and the rank
 * text by rank, turns back on any field a null Bind switched off, and copies the info's strings
 * into them. The back button loads the hall through the loading scene. The continue button hides
 * the promotion window and opens ArenaContinueWindow, which rejoins the current tournament when it
 * is enabled.
 */
namespace WelvaBex.UI.Window {
    using SoldaRex;
    using WelvaBex.Arena;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The final reward screen. With no info everything is hidden, and otherwise the fields are
    /// refilled.
    /// </summary>
    public sealed class ArenaPrizeView : MonoBehaviour {
        public GameObject ChampionView;
        public GameObject ContinueBtn;
        public Text ExplainView;
        public GameObject No1View;
        public Text NickNameView;
        public Text PrizeInfoView;
        public Text PrizeNameView;
        public Text RankTextView;
        public Text TimeView;

        public void Bind(FinalPrizeInfo info) {
            if (info == null) {
                // The null branch hides RankTextView itself but leaves its parent as it was, while
                // the rank 1 branch hides the parent instead.
                this.ChampionView.gameObject.SetActive(false);
                this.RankTextView.gameObject.SetActive(false);
                this.NickNameView.gameObject.SetActive(false);
                this.PrizeInfoView.gameObject.SetActive(false);
                this.PrizeNameView.gameObject.SetActive(false);
                this.ExplainView.gameObject.SetActive(false);
                this.TimeView.gameObject.SetActive(false);
                this.ContinueBtn.SetActive(false);
            } else {
                // Hiding is one-way: a later Bind with another channel does not show the button
                // again.
                if (PromotionProgressInfo.IsDingDing(info.ArenaChannel) || PromotionProgressInfo.IsShangJia(info.ArenaChannel)) {
                    this.ContinueBtn.SetActive(false);
                }
                // Rank 1 shows the champion art. Other ranks show the rank text and its parent,
                // which a null Bind may have hidden.
                if (info.Rank == 1) {
                    this.ChampionView.gameObject.SetActive(true);
                    // Hiding the parent also hides RankTextView, but RankTextView's own active
                    // flag is left unchanged.
                    this.RankTextView.gameObject.transform.parent.gameObject.SetActive(false);
                } else {
                    this.ChampionView.gameObject.SetActive(false);
                    this.RankTextView.gameObject.transform.parent.gameObject.SetActive(true);
                    this.RankTextView.gameObject.SetActive(true);
                    this.RankTextView.text = info.RankText;
                }
                // These turn on the views that a previous null Bind turned off.
                if (!this.NickNameView.gameObject.activeSelf) {
                    this.NickNameView.gameObject.SetActive(true);
                }
                if (!this.PrizeInfoView.gameObject.activeSelf) {
                    this.PrizeInfoView.gameObject.SetActive(true);
                }
                if (!this.PrizeNameView.gameObject.activeSelf) {
                    this.PrizeNameView.gameObject.SetActive(true);
                }
                if (!this.ExplainView.gameObject.activeSelf) {
                    this.ExplainView.gameObject.SetActive(true);
                }
                if (!this.TimeView.gameObject.activeSelf) {
                    this.TimeView.gameObject.SetActive(true);
                }
                // The strings are written on every non-null Bind after the views are active, so
                // the screen always shows the latest info.
                this.NickNameView.text = info.NickNameText;
                this.PrizeInfoView.text = info.Text;
                this.PrizeNameView.text = info.PrizeName;
                this.ExplainView.text = info.Explain;
                this.TimeView.text = info.DateTime;
            }
        }

        /// <summary>
        /// Unlike ArenaContinueWindow.OnBackClick, this leaves without calling ArenaManager.Quit.
        /// </summary>
        public void OnBackClick() {
            GameManager.PlayButtonSFX();
            SoldaRex.AppContext.LoadScene("HallScene", "LoadingScene", null);
        }

        /// <summary>
        /// These are the same steps as ArenaEliminatedView.OnContinueClick: the promotion window is
        /// hidden first, then the rejoin window is created, and its OnEnable starts the join.
        /// </summary>
        public void OnContinueClick() {
            GameManager.PlayButtonSFX();
            UIWindowController.SetWindowState("ArenaPromotionWindow", UIWindowState.Hide, null, null);
            UIWindowController.CreateWindow("ArenaContinueWindow", null);
        }
    }
}
