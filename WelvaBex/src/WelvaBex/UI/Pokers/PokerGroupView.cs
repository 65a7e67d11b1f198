/*
 * Shows the player's own PokerGroup as a row of card views with its hu score, and moves cards
 * between two such views. After a successful move both views are rebuilt from the prefab;
 * SetCenterPosition places the whole view by the centre of its card row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SoldaRex;

namespace WelvaBex.UI.Pokers
{
    public sealed class PokerGroupView : MonoBehaviour
    {
        /// <summary>
        /// 胡牌分数
        /// </summary>
        public Text PointValueView;

        /// <summary>
        /// 牌视图
        /// </summary>
        public GameObject PokersView;

        PokerGroup mGroup;

        /// <summary>
        /// Never assigned here, so every card uses the enum default, Normal.
        /// </summary>
        PokerViewType mViewType;

        List<PokerView> mPokersView = new List<PokerView>();

        void Awake()
        {
            mGroup = new PokerGroup();
        }

        public static PokerGroupView Create(GameObject parent)
        {
            var go = Instantiate(Resources.Load("Prefabs/Pokers/PokerGroupView") as GameObject);
            var component = go.GetComponent<PokerGroupView>();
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
            this.PokersView.ClearChild();
            mPokersView.Clear();

            var state = this.mGroup.IsHomology ? PokerViewState.Locked : PokerViewState.Normal;

            for (int i = 0; i < mGroup.Count; i++)
            {
                var go = Instantiate(Resources.Load("Prefabs/Pokers/PokerView") as GameObject);
                var component = go.GetComponent<PokerView>();
                component.ViewType = this.mViewType;
                component.Value = mGroup[i];
                // Kings are always locked; other cards are locked only when the group holds three
                // or more identical cards.
                if (component.Value.Type == PokerType.King)
                {
                    component.State = PokerViewState.Locked;
                }
                else
                {
                    component.State = state;
                }
                this.PokersView.AddChild(go, false, 0, 0);
                mPokersView.Add(component);
            }
            PointValueView.text = string.Format("{0}胡", mGroup.Points);
        }

        /// <summary>
        /// Moving to the same group fails. If the target rejects the card, it goes back to this
        /// group.
        /// </summary>
        public bool MovePokerViewToOther(PokerView pokerView, PokerGroupView desPokerGroupView)
        {
            // Removal also fails for three or more identical cards, since RemovePoker is called
            // without forceRemove.
            if (desPokerGroupView == this || !mGroup.RemovePoker(pokerView.Value))
            {
                return false;
            }

            if (desPokerGroupView.mGroup.AddPokers(pokerView.Value))
            {
                //操作成功后刷新左右两边牌面
                desPokerGroupView.UpdateView();
                UpdateView();
                return true;
            }
            // Putting the card back uses AddPokers, which re-sorts and re-scores the group; this
            // view is not rebuilt, so it keeps showing the card.
            mGroup.AddPokers(pokerView.Value);
            return false;
        }

        public PokerGroup Group
        {
            get { return mGroup; }
        }

        internal void SetCenterPosition(Vector3 position)
        {
            // The offset from the card centre to the view's own position is kept, so the card
            // centre lands on position.
            var deltaPos = transform.localPosition - GetCenterPosition();
            transform.localPosition = position + deltaPos;
        }

        Vector3 GetCenterPosition()
        {
            var items = mPokersView;
            if (items.Count == 0)
            {
                return transform.localPosition;
            }
            // With four cards the centre is halfway between items 1 and 2; with three it is item
            // 1; with none it is the view's own position, making the offset zero.
            int centerPos = items.Count / 2;
            if (items.Count % 2 == 0)
            {
                return Vector3.Lerp(items[centerPos - 1].transform.localPosition, items[centerPos].transform.localPosition, 0.5f);
            }
            return items[centerPos].transform.localPosition;
        }
    }
}
