/*
 * Lays out the melded card groups and the played cards for one seat, as child views under three
 * containers. AddFixedOfAction sends each FixedPoker one of two ways. A group with poses gets one
 * view for itself plus one per pose. Any other group gets a single view, which may be an already
 * bound view with the same Id. AddFixedOfPlay fills PlayGroup1 up to six cards and puts the rest
 * in PlayGroup2. The lists mirror the containers' children, and when Order is set every add
 * reverses sibling order so the newest view comes first.
 */
using System.Collections.Generic;
using UnityEngine;

using WelvaBex.UI.Pokers;
using WelvaBex.Scene.GameTable;
using SoldaRex;
using System;

public class FixedPokerController : MonoBehaviour
{
    public GameObject ActionGroup;
    public GameObject PlayGroup1;
    public GameObject PlayGroup2;

    /// <summary>
    /// Holds one view per bound group or pose, in the order added; the reverse sibling pass reads
    /// this order.
    /// </summary>
    public List<PokerFixedActionView> mFixedOfActionGroup = new List<PokerFixedActionView>();
    private List<PokerView> mFixedOfPlayGroup1 = new List<PokerView>();
    private List<PokerView> mFixedOfPlayGroup2 = new List<PokerView>();

    /// <summary>
    /// Capacity of the first play row; the seventh card and later go to PlayGroup2. Example: eight
    /// cards put six in PlayGroup1 and two in PlayGroup2.
    /// </summary>
    private const int MaxNumOfPlayGroup1 = 6;
    /// <summary>
    /// Every play view created here is set to this size.
    /// </summary>
    private PokerViewType PokerType = PokerViewType.Small;
    /// <summary>
    /// When true, each container is laid out newest-first by reversing sibling order; when false,
    /// views keep creation order.
    /// </summary>
    public bool Order;
    /// <summary>
    /// Passed through to every action view's Bind.
    /// </summary>
    public bool IsMe;

    /// <summary>
    /// Replaces the lists rather than emptying them and destroys the children through ClearChild,
    /// so lists and containers are empty together.
    /// </summary>
    public void Clear()
    {
        mFixedOfActionGroup = new List<PokerFixedActionView>();
        mFixedOfPlayGroup1 = new List<PokerView>();
        mFixedOfPlayGroup2 = new List<PokerView>();
        ActionGroup.ClearChild();
        PlayGroup1.ClearChild();
        PlayGroup2.ClearChild();
    }

    /// <summary>
    /// Used by the array overload of AddFixedOfPlay so a new set of played cards replaces the old
    /// one; action views are kept.
    /// </summary>
    private void ClearPlayGroup()
    {
        mFixedOfPlayGroup1 = new List<PokerView>();
        mFixedOfPlayGroup2 = new List<PokerView>();
        PlayGroup1.ClearChild();
        PlayGroup2.ClearChild();
    }

    /// <summary>
    /// The sibling order of the action group is refreshed once, after all views for this FixedPoker
    /// have been added.
    /// </summary>
    public void AddFixedOfAction(FixedPoker fixedPoker)
    {
        if (IsPosesPoker(fixedPoker))
        {
            AddFixedOfPoses(fixedPoker);
        }
        else
        {
            AddFixedOfSingle(fixedPoker);
        }

        UpdatePositionsOfFixedActionGroupView();
    }

    #region 处理添加开或碰牌
    /// <summary>
    /// 添加开牌组用来做碰
    /// </summary>
    /// <param name="fixedPoker"></param>
    private void AddFixedOfPoses(FixedPoker fixedPoker)
    {
        // The first view shows the group's own cards, then one view follows per pose, all bound
        // with the same group Id.
        PokerFixedActionView fixedAction1 = PokerFixedActionView.Create(ActionGroup);  
        fixedAction1.Bind(fixedPoker.Id,fixedPoker.Pokers,fixedPoker.Poker,fixedPoker.HuNum,fixedPoker.Type, IsMe);
        mFixedOfActionGroup.Add(fixedAction1);

        foreach (Pose pose in fixedPoker.Poses)
        {
            PokerFixedActionView actionFixed = PokerFixedActionView.Create(ActionGroup);
            actionFixed.Bind(fixedPoker.Id,pose.Pokers, pose.Poker, pose.HuNum, fixedPoker.Type, IsMe);
            mFixedOfActionGroup.Add(actionFixed);
        }
    }

    /// <summary>
    /// 添加开牌组用来做吃
    /// </summary>
    /// <param name="fixedPoker"></param>
    public void AddFixedOfSingle(FixedPoker fixedPoker)
    {
        PokerFixedActionView actionFixedView = null;
        // Reuse lookup runs only when there are no poses: an existing view with this Id is rebound
        // in place with the new cards.
        if (DataValidator.IsNullOrBlank(fixedPoker.Poses))
        {
            actionFixedView = mFixedOfActionGroup.Find(x => x.ID == fixedPoker.Id);
        }

        // No matching Id, or poses present: a fresh view is created under ActionGroup.
        if (actionFixedView == null)
        {
            actionFixedView = PokerFixedActionView.Create(ActionGroup);
        }
        var pokers = fixedPoker.Pokers;
        actionFixedView.Bind(fixedPoker.Id,pokers, fixedPoker.Poker, fixedPoker.HuNum, fixedPoker.Type, IsMe);
        mFixedOfActionGroup.Add(actionFixedView);
    }

    /// <summary>
    /// 是否是由出开的碰牌
    /// </summary>
    /// <param name="fixedPoker"></param>
    /// <returns></returns>
    public bool IsPosesPoker(FixedPoker fixedPoker)
    {
        // True only when the pose list is neither null nor blank by DataValidator's test.
        if (!DataValidator.IsNullOrBlank(fixedPoker.Poses))         //判断是否是碰牌
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region 添加打出的牌
    /// <summary>
    /// Null input leaves the current rows untouched; otherwise both rows are emptied and refilled,
    /// so the call shows exactly these cards. Positions are refreshed after each card.
    /// </summary>
    public void AddFixedOfPlay(Poker[] pokers)
    {
        if (pokers == null) return;
        ClearPlayGroup();
        foreach (var poker in pokers)
        {
            if (mFixedOfPlayGroup1.Count < MaxNumOfPlayGroup1)
            {
                PokerView pokerView = PokerView.Create(PlayGroup1, poker);
                pokerView.ViewType = PokerType;
                mFixedOfPlayGroup1.Add(pokerView);
                UpdatePositionsOfFixedPlayGroup1View();
            }
            else
            {
                PokerView pokerView = PokerView.Create(PlayGroup2, poker);
                pokerView.ViewType = PokerType;
                mFixedOfPlayGroup2.Add(pokerView);
                UpdatePositionsOfFixedPlayGroup2View();
            }
        }
    }

    /// <summary>
    /// Appends to what is already shown instead of replacing it, with the same six-card split
    /// between the rows.
    /// </summary>
    public void AddFixedOfPlay(Poker poker)
    {
        if (mFixedOfPlayGroup1.Count < MaxNumOfPlayGroup1)
        {
            {
                PokerView pokerView = PokerView.Create(PlayGroup1, poker);
                pokerView.ViewType = PokerType;
                mFixedOfPlayGroup1.Add(pokerView);
                UpdatePositionsOfFixedPlayGroup1View();
            }
        }
        else
        {
            {
                PokerView pokerView = PokerView.Create(PlayGroup2, poker);
                pokerView.ViewType = PokerType;
                mFixedOfPlayGroup2.Add(pokerView);
                UpdatePositionsOfFixedPlayGroup2View();
            }
        }
    }

    #endregion

    /// <summary>
    /// Example with views A, B, C added in that order: C gets sibling index 0, B gets 1, A gets 2,
    /// so the newest is first.
    /// </summary>
    private void UpdatePositionsOfFixedActionGroupView()
    {
        if (!Order)
            return;

        for (int index = 0, length = mFixedOfActionGroup.Count; index < length; ++index)
        {
            mFixedOfActionGroup[length - index - 1].gameObject.transform.SetSiblingIndex(index);
        }
    }

    private void UpdatePositionsOfFixedPlayGroup1View()
    {
        if (!Order)
            return;
        for (int index = 0, length = mFixedOfPlayGroup1.Count; index < length; ++index)
        {
            mFixedOfPlayGroup1[length - index - 1].gameObject.transform.SetSiblingIndex(index);
        }
    }

    private void UpdatePositionsOfFixedPlayGroup2View()
    {
        if (!Order)
            return;
        for (int index = 0, length = mFixedOfPlayGroup2.Count; index < length; ++index)
        {
            mFixedOfPlayGroup2[length - index - 1].gameObject.transform.SetSiblingIndex(index);
        }
    }
}
