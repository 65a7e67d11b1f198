/*
 * Displays another player's PokerGroup as a row of small card views, rebuilt from a prefab each
 * time Bind or UpdateView runs; the whole row shows locked when the group holds three or more
 * identical cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SoldaRex;

namespace WelvaBex.UI.Pokers
{
    public sealed class OtherPokerGroupView : MonoBehaviour
    {
        /// <summary>
        /// 牌视图
        /// </summary>
        public GameObject PokersView;

        PokerGroup mGroup;

        List<PokerView> mPokersView = new List<PokerView>();

        PokerViewType PokerView = PokerViewType.Small;

        void Awake()
        {
            // An empty group lets UpdateView run before Bind without failing.
            mGroup = new PokerGroup();
        }

        public static OtherPokerGroupView Create(GameObject parent)
        {
            // Loads the prefab from Resources, clones it, attaches it under parent and returns the
            // view component.
            var go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Pokers/OtherPokerGroupView") as GameObject);
            var component = go.GetComponent<OtherPokerGroupView>();
            parent.AddChild(go, false, 0, 0);
            return component;
        }

        public void Bind(PokerGroup data)
        {
            this.mGroup = data;
            UpdateView();
        }

        /// <summary>
        /// 更新视图
        /// </summary>
        public void UpdateView()
        {
            // Old card objects and the list are cleared first so repeated updates do not stack
            // cards.
            this.PokersView.ClearChild();
            mPokersView.Clear();

            var state = this.mGroup.IsHomology ? PokerViewState.Locked : PokerViewState.Normal;

            for (int i = 0; i < mGroup.Count; i++)
            {
                var go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Pokers/PokerView") as GameObject);
                var component = go.GetComponent<PokerView>();
                component.ViewType = this.PokerView;
                component.Value = mGroup[i];
                component.State = state;
                this.PokersView.AddChild(go, false, 0, 0);
                mPokersView.Add(component);
            }
        }

        public PokerGroup Group
        {
            get { return mGroup; }
        }
    }
}
