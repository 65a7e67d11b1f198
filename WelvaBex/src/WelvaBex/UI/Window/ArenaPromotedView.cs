/*
 * Shows a promotion result: Bind puts the info's text in the title and the given tips text, which
 * may be null, in the tips field; with null info nothing changes.
 */
namespace WelvaBex.UI.Window {
    using SoldaRex;
    using WelvaBex.Arena;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class ArenaPromotedView : MonoBehaviour {
        public Text TipsText;
        public Text TitleView;

        public void Bind(PromotionInfo info, string tipsText = null) {
            if (info != null) {
                this.TitleView.text = info.Text;
                this.TipsText.text = tipsText;
            }
        }
    }
}
