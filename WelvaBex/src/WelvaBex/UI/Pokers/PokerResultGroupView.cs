/*
 * Shows one group of cards on a result screen, with an optional point value. Create clones a
 * prefab from Resources under a parent. Bind stores the group and its settings and calls
 * UpdateView. UpdateView adds a small card view under PokersView for each card and highlights any
 * card whose code equals HuPokerCore. It then shows HuNum through PointValueView, or hides that
 * view when the group is a hand.
 */
namespace WelvaBex.UI.Pokers {
    using SoldaRex;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class PokerResultGroupView : MonoBehaviour {
        private bool IsHands;
        private int HuNum;
        private int HuPokerCore;
        public ImageNum PointValueView;
        public GameObject PokersView;
        private PokerGroup mGroup;
        /// <summary>
        /// Type given to every card view this group creates.
        /// </summary>
        private PokerViewType PokerView = PokerViewType.Small;

        private void Awake() {
            // An empty group means UpdateView before Bind adds nothing.
            this.mGroup = new PokerGroup();
        }

        public static PokerResultGroupView Create(GameObject parent) {
            GameObject gameObject = Instantiate<GameObject>(Resources.Load("Prefabs/Pokers/GameResultGroupView") as GameObject);
            PokerResultGroupView component = gameObject.GetComponent<PokerResultGroupView>();
            parent.AddChild(gameObject, false, 0, 0);
            return component;
        }

        public void Bind(PokerGroup data, bool isHands, int huNum = 0, int huPokerCore = -1) {
            this.mGroup = data;
            this.HuNum = huNum;
            this.IsHands = isHands;
            this.HuPokerCore = huPokerCore;
            this.UpdateView();
        }

        public void UpdateView() {
            // Card views are appended to PokersView; earlier children are not removed here.
            for (int i = 0; i < this.mGroup.Count; i++) {
                GameObject gameObject = Instantiate<GameObject>(Resources.Load("Prefabs/Pokers/PokerView") as GameObject);
                PokerView component = gameObject.GetComponent<PokerView>();
                component.ViewType = this.PokerView;
                component.Value = this.mGroup[i];
                // HuPokerCore must be above 0: the default -1, and 0, highlight nothing.
                component.Highlighting = ((this.HuPokerCore > 0) && (this.HuPokerCore == this.mGroup[i].Code));
                this.PokersView.AddChild(gameObject, false, 0, 0);
            }
            if (!this.IsHands) {
                this.PointValueView.CurrentNum = this.HuNum;
            } else {
                this.PointValueView.gameObject.SetActive(false);
            }
        }
    }
}
