/*
 * Shows a clickable option as a group of cards, with one of them marked. Create clones the prefab
 * under a parent. Bind builds a group from the array, and UpdateView rebuilds the small card
 * views, locking each card whose code equals the given card's code. BindWaitforAction stores the
 * action and two pose values for whoever handles Pressed, which a pointer click raises with this
 * view. OnViewTypeChanged toggles a selection state and shows SelectView when it becomes locked.
 */
namespace WelvaBex.UI.Pokers {
    using SoldaRex;
    using WelvaBex.Scene.GameTable;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public sealed class WaitforActionView : MonoBehaviour, IPointerClickHandler, IEventSystemHandler {
        public event Action<WaitforActionView> Pressed;

        private void Awake() {
            // mPokerViewGroup is created only here, so UpdateView relies on Awake having run
            // first.
            this.mPokerViewGroup = new List<PokerView>();
            this.mGroup = new PokerGroup();
        }

        public void BindWaitforAction(WaitforAction waitforAction, int pose1 = -1, int pose2 = -1) {
            this.mWaitforAction = waitforAction;
            this.Pose1 = pose1;
            this.Pose2 = pose2;
        }

        public static WaitforActionView Create(GameObject parent) {
            GameObject gameObject = Instantiate<GameObject>(Resources.Load("Prefabs/Pokers/PokerWaitforActionView") as GameObject);
            WaitforActionView component = gameObject.GetComponent<WaitforActionView>();
            parent.AddChild(gameObject, false, 0, 0);
            return component;
        }

        public void Bind(Poker[] pokers, Poker poker) {
            this.mGroup = new PokerGroup(pokers);
            this.UpdateView(poker);
        }

        public void OnPointerClick(PointerEventData eventData) {
            // With no subscriber, the click does nothing.
            if (this.Pressed != null) {
                this.Pressed(this);
            }
        }

        public void OnViewTypeChanged() {
            // Each call flips the state: Locked becomes Normal, and any other state becomes
            // Locked.
            if (this.PokerView == PokerViewState.Locked) {
                this.PokerView = PokerViewState.Normal;
                this.SelectView.enabled = false;
            } else {
                this.PokerView = PokerViewState.Locked;
                this.SelectView.enabled = true;
            }
        }

        private void UpdateView(Poker poker) {
            // Old tiles are removed here, and so are their entries.
            this.PokersView.ClearChild(null);
            this.mPokerViewGroup.Clear();
            for (int i = 0; i < this.mGroup.Count; i++) {
                GameObject gameObject = Instantiate<GameObject>(Resources.Load("Prefabs/Pokers/PokerView") as GameObject);
                PokerView component = gameObject.GetComponent<PokerView>();
                component.ViewType = PokerViewType.Small;
                component.Value = this.mGroup[i];
                // Every card with a matching code is locked, and LockedPoker ends on the last one.
                // If none matches, LockedPoker keeps its earlier value.
                if (poker.Code == this.mGroup[i].Code) {
                    component.State = PokerViewState.Locked;
                    this.LockedPoker = component;
                } else {
                    component.State = PokerViewState.Normal;
                }
                this.mPokerViewGroup.Add(component);
                this.PokersView.AddChild(gameObject, false, 0, 0);
            }
        }

        public GameObject PokersView;
        private PokerGroup mGroup;
        private PokerView LockedPoker;
        public int Pose1;
        public int Pose2;
        private List<PokerView> mPokerViewGroup;
        public WaitforAction mWaitforAction;
        private PokerViewState PokerView;
        public Image SelectView;
    }
}
