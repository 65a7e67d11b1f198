/*
 * Shows one row of an arena prize list; Bind copies the rank name and prize name from the info
 * into the two text fields.
 */
namespace WelvaBex.UI.Window {
    using SoldaRex;
    using WelvaBex.Arena;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class ArenaPrizeItemView : MonoBehaviour {
        public Text PrizeView;
        public Text RankView;

        public void Bind(ArenaPrizeInfo info) {
            this.RankView.text = info.RankName;
            this.PrizeView.text = info.PrizeName;
        }
    }
}
