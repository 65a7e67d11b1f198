/*
 * Draws one card in one of three sizes, each backed by its own sub-view on the same object. The
 * ViewType, Value, Display and State setters store a value and, only when it differs, refresh the
 * sub-views through a matching change method. Setting Value updates the face sprite and colour on
 * all three sub-views and shows the back when the card code is -1. Highlighting and Xing drive
 * markers that exist only on the small sub-view. Create clones the prefab, assigns the card and
 * locks cards of the King type.
 */
namespace WelvaBex.UI.Pokers {
    using SoldaRex;
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public sealed class PokerView : MonoBehaviour {
        /// <summary>
        /// The sub-view chosen by ViewType; it is the only visible one.
        /// </summary>
        private PokerItem mCurrentView;
        private PokerViewDisplay mDisplay;
        private PokerViewState mState;
        private PokerViewType mViewType;
        private bool highlighting;
        /// <summary>
        /// -1 means unset; the setter rejects negative values, so it cannot be set back to -1.
        /// </summary>
        private int xing = -1;
        public PokerItemLarge LargeView;
        public Poker mPokerValue;
        public PokerItem NormalView;
        public PokerItemSmall SmallView;

        private void Awake() {
            // New cards use the Normal sub-view until a caller such as the group views changes the
            // type.
            this.ViewType = PokerViewType.Normal;
        }

        private void OnDisplayChanged() {
            // The back is toggled on all three sub-views together, so changing size keeps the side
            // shown.
            bool flag = this.mDisplay == PokerViewDisplay.Back;
            this.LargeView.BackView.gameObject.SetActive(flag);
            this.NormalView.BackView.gameObject.SetActive(flag);
            this.SmallView.BackView.gameObject.SetActive(flag);
        }

        private void OnPokerValueChanged() {
            // The large sub-view has two number images; the small one uses SmallImageSprite.
            this.LargeView.NumberView.overrideSprite = this.mPokerValue.ImageSprite;
            this.LargeView.NumberDownView.overrideSprite = this.mPokerValue.ImageSprite;
            this.LargeView.NumberView.color = this.mPokerValue.Color;
            this.LargeView.NumberDownView.color = this.mPokerValue.Color;
            this.NormalView.NumberView.overrideSprite = this.mPokerValue.ImageSprite;
            this.NormalView.NumberView.color = this.mPokerValue.Color;
            this.SmallView.NumberView.overrideSprite = this.mPokerValue.SmallImageSprite;
            this.SmallView.NumberView.color = this.mPokerValue.Color;
        }

        private void OnPressedChanged() {
            // Both Pressed and Locked show the mask.
            bool flag = (this.mState == PokerViewState.Pressed) || (this.mState == PokerViewState.Locked);
            this.LargeView.MaskView.gameObject.SetActive(flag);
            this.NormalView.MaskView.gameObject.SetActive(flag);
            this.SmallView.MaskView.gameObject.SetActive(flag);
        }

        private void OnViewTypeChanged() {
            this.LargeView.Visible = false;
            this.NormalView.Visible = false;
            this.SmallView.Visible = false;
            // Any unlisted type falls back to the normal sub-view.
            switch (this.mViewType) {
                case PokerViewType.Normal:
                    this.mCurrentView = this.NormalView;
                    break;

                case PokerViewType.Small:
                    this.mCurrentView = this.SmallView;
                    break;

                case PokerViewType.Large:
                    this.mCurrentView = this.LargeView;
                    break;

                default:
                    this.mCurrentView = this.NormalView;
                    break;
            }
            // All three were hidden first, so exactly one is visible afterwards.
            this.mCurrentView.Visible = true;
        }

        internal static PokerView Create(GameObject parent, Poker poker) {
            GameObject gameObject = Instantiate<GameObject>(Resources.Load("Prefabs/Pokers/PokerView") as GameObject);
            PokerView component = gameObject.GetComponent<PokerView>();
            component.Value = poker;
            // King cards start locked, which shows the mask through OnPressedChanged.
            if (component.Value.Type == PokerType.King) {
                component.State = PokerViewState.Locked;
            }
            parent.AddChild(gameObject, false, 0, 0);
            return component;
        }

        public bool Highlighting {
            get => 
                this.highlighting;
            set {
                this.highlighting = value;
                // Only the small sub-view has a win marker.
                this.SmallView.WinView.gameObject.SetActive(this.highlighting);
            }
        }

        public int Xing {
            get => 
                this.xing;
            set {
                // Negative values are ignored, and this setter never hides the marker.
                if (value >= 0) {
                    this.xing = value;
                    this.SmallView.XingView.gameObject.SetActive(true);
                    this.SmallView.XingView.text = this.xing.ToString();
                }
            }
        }

        public PokerViewDisplay Display {
            get => 
                this.mDisplay;
            set {
                if (this.mDisplay != value) {
                    this.mDisplay = value;
                    this.OnDisplayChanged();
                }
            }
        }

        public PokerViewType ViewType {
            get => 
                this.mViewType;
            set {
                if (this.mViewType != value) {
                    this.mViewType = value;
                    this.OnViewTypeChanged();
                }
            }
        }

        public Poker Value {
            get => 
                this.mPokerValue;
            set {
                // Compares references: a different Poker object with the same code still redraws.
                if (!ReferenceEquals(this.mPokerValue, value)) {
                    this.mPokerValue = value;
                    this.OnPokerValueChanged();
                    // Code -1 marks a face-down card; Display skips the redraw if the side is
                    // unchanged.
                    this.Display = (this.mPokerValue.Code == -1) ? PokerViewDisplay.Back : PokerViewDisplay.Front;
                }
            }
        }

        public PokerViewState State {
            get => 
                this.mState;
            set {
                if (this.mState != value) {
                    this.mState = value;
                    this.OnPressedChanged();
                }
            }
        }
    }
}
