/*
 * Shows the result screen after being knocked out of an arena. Bind shows the info's text and
 * hides the continue button when there is no info or the channel passes either of the two checks.
 * Otherwise the button keeps its current state. Continue hides the promotion window and opens the
 * continue window; back loads the hall scene.
 */
namespace WelvaBex.UI.Window {
    using SoldaRex;
    using WelvaBex.Arena;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class ArenaEliminatedView : MonoBehaviour {
        public GameObject ContinueBtn;
        public Text TipsText;

        public void Bind(EliminationInfo info) {
            // With null info the tips text is left unchanged.
            if (info == null) {
                this.ContinueBtn.SetActive(false);
            } else {
                if (PromotionProgressInfo.IsDingDing(info.ArenaChannel) || PromotionProgressInfo.IsShangJia(info.ArenaChannel)) {
                    this.ContinueBtn.SetActive(false);
                }
                this.TipsText.text = info.Text;
            }
        }

        public void OnBackClick() {
            GameManager.PlayButtonSFX();
            SoldaRex.AppContext.LoadScene("HallScene", "LoadingScene", null);
        }

        public void OnContinueClick() {
            GameManager.PlayButtonSFX();
            UIWindowController.SetWindowState("ArenaPromotionWindow", UIWindowState.Hide, null, null);
            UIWindowController.CreateWindow("ArenaContinueWindow", null);
        }
    }
}
