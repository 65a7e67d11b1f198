/*
 * Shows the cards tied to a WaitforActionType action as a row of small card views. Bind copies the
 * cards into a new PokerGroup, stores the id, hu count, action type, locked card and owner flag,
 * then rebuilds every card from the prefab, choosing face-up or face-down and the locked state per
 * card.
 */
using System.Collections.Generic;
using UnityEngine;
using SoldaRex;

namespace WelvaBex.UI.Pokers
{
    public sealed class PokerFixedActionView : MonoBehaviour
    {
        /// <summary>
        /// 牌视图
        /// </summary>
        public GameObject PokersView;

        PokerGroup mGroup;

        Poker LockedPoker;

        public int ID { get { return Id; } }

        int Id;

        public int HuNum;

        bool IsMe;

        PokerViewType PokerType;

        WaitforActionType Type;


        public static PokerFixedActionView Create(GameObject parent)
        {
            var go = Instantiate(Resources.Load("Prefabs/Pokers/PokerFixedActionView") as GameObject);
            var component = go.GetComponent<PokerFixedActionView>();
            parent.AddChild(go, false, 0, 0);
            return component;
        }

        void Awake()
        {
            PokerType = PokerViewType.Small;
            mGroup = new PokerGroup();
        }

        /// <summary>
        /// Each Bind replaces the group rather than adding to it.
        /// </summary>
        public void Bind(int id, Poker[] pokers, Poker lockedPoker, int huNum, WaitforActionType type, bool isMe)
        {
            mGroup = new PokerGroup(pokers);
            this.Id = id;
            this.HuNum = huNum;
            this.IsMe = isMe;
            this.Type = type;
            this.LockedPoker = lockedPoker;
            UpdateView();
        }

        void UpdateView()
        {
            PokersView.ClearChild();
            if (mPokerViews != null)
            {
                this.mPokerViews.Clear();
            }
            // For chi and peng only the owner's first card is face up and the rest face down;
            // other players see every card face down. For bu the first card is face down and the
            // rest keep the prefab's display.
            var isChiOrPeng = (this.Type == WaitforActionType.ACT_CHI || this.Type == WaitforActionType.ACT_PENG);
            var isBu = Type == WaitforActionType.ACT_BU;
            for (int i = 0; i < mGroup.Count; i++)
            {

                var go = Instantiate(Resources.Load("Prefabs/Pokers/PokerView") as GameObject);
                var component = go.GetComponent<PokerView>();
                component.ViewType = PokerType;
                component.Value = mGroup[i];
                if (isChiOrPeng)
                {
                    if (IsMe && i == 0)
                        component.Display = PokerViewDisplay.Front;
                    else
                        component.Display = PokerViewDisplay.Back;
                }
                else if (isBu)
                {
                    if (i == 0)
                        component.Display = PokerViewDisplay.Back;
                }
                // Chi and peng cards are never locked; otherwise a card is locked when its Code
                // matches the locked card's Code.
                if (IsLockedPoker(component.Value) && !isChiOrPeng)
                {
                    component.State = PokerViewState.Locked;
                }
                mPokerViews.Add(component);
                PokersView.AddChild(go, false, 0, 0);
            }
        }

        List<PokerView> mPokerViews = new List<PokerView>();


        bool IsLockedPoker(Poker poker)
        {
            // Cards with Code -1 are never treated as locked.
            if (poker.Code != -1 && poker.Code == LockedPoker.Code)
            {
                return true;
            }
            return false;
        }
    }
}
