/*
 * Shows another player's hand as a row of group views built from PokerGroup data. Init clears the
 * row, splits the cards with HandsPokerView.GroupPokers and adds one view per group through a
 * coroutine. Remove takes cards out of the groups and destroys any group left empty.
 * AddBankerPoker tries a matching group first, then a trailing one-card group that accepts the
 * card, and otherwise makes a new group. mGroups mirrors the children and is created in Awake, so
 * calls need Awake to have run.
 */
using WelvaBex.UI.Pokers;
using SoldaRex;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OtherHandsPokerView : MonoBehaviour
{
    private const int MaxCountOfPokerGroups = 10;
    public const int MaxCountOfPokerGroupViewInPokerView = 4;

    private List<OtherPokerGroupView> mGroups;

    private void Awake()
    {
        mGroups = new List<OtherPokerGroupView>();
    }

    private void UpdatePositionsOfPokerGroupView()
    {
        for (int index = 0; index < mGroups.Count; ++index)
        {
            mGroups[index].gameObject.transform.SetSiblingIndex(index);
        }
    }

    public void Init(IEnumerable<Poker> pokers)
    {
        Clear();
        List<PokerGroup> groups = GroupPokers(pokers);
        foreach (PokerGroup group in groups)
        {
            StartCoroutine(Add(group));
        }
    }

    public void Clear()
    {
        mGroups = new List<OtherPokerGroupView>();
        gameObject.ClearChild();
    }

    /// <summary>
    /// Each card is tried against every group, and a group view is redrawn each time its data
    /// reports a removal. Empty groups are dropped only after the loops finish, so mGroups is not
    /// changed while it is enumerated.
    /// </summary>
    public void Remove(params Poker[] pokers)
    {
        foreach (OtherPokerGroupView group in mGroups)
        {
            foreach (var p in pokers)
            {
                if (group.Group.RemovePoker(p))
                    group.UpdateView();
            }
        }
        RemoveEmptyPokerGroupView();
    }

    private void RemoveEmptyPokerGroupView()
    {
        // The index advances only when nothing is removed, because RemoveAt shifts the next group
        // into the current slot.
        for (int index = 0; index < mGroups.Count;)
        {
            if (mGroups[index].Group.Count == 0)
            {
                var group = mGroups[index];
                mGroups.RemoveAt(index);
                UnityEngine.Object.Destroy(group.gameObject);
            }
            else
            {
                index++;
            }
        }
    }

    /// <summary>
    /// With ten or more groups, creation waits one frame; otherwise the view is created and added
    /// within the StartCoroutine call.
    /// </summary>
    private IEnumerator Add(PokerGroup groupData)
    {
        if (mGroups.Count >= MaxCountOfPokerGroups)
            yield return 1;
        OtherPokerGroupView pokerGroupView = OtherPokerGroupView.Create(gameObject);
        pokerGroupView.Bind(groupData);
        mGroups.Add(pokerGroupView);
        yield return 1;
    }

    public void AddBankerPoker(Poker bankerPoker)
    {
        // First choice: a homologous or pair group that already holds a card with the same
        // ValueNumber takes the banker card.
        var group = mGroups.Where(x => (x.Group.IsHomology || x.Group.IsPair) && x.Group.ContainsPoker(bankerPoker, p => p.ValueNumber == bankerPoker.ValueNumber)).FirstOrDefault();
        if (group != null)
        {
            group.Group.AddPokers(bankerPoker);
            group.UpdateView();
        }
        else
        {
            //找一个能添加的进去
            int i = mGroups.Count - 1;
            // Walks from the last group. Each one-card group is offered the card, and the first
            // that accepts it stops the walk. The first group of any other size stops the walk by
            // starting a new group instead.
            for (; i >= 0; i--)
            {
                if (mGroups[i].Group.Count == 1)
                {
                    if (mGroups[i].Group.AddPokers(bankerPoker))
                    {
                        mGroups[i].UpdateView();
                        break;
                    }
                }
                else
                {
                    StartCoroutine(Add(new PokerGroup(bankerPoker)));
                    break;
                }
            }
            // No group took it, or there is none: the card gets its own group.
            if (i < 0)
                StartCoroutine(Add(new PokerGroup(bankerPoker)));
        }
    }

    public static List<PokerGroup> GroupPokers(IEnumerable<Poker> pokers)
    {
        return HandsPokerView.GroupPokers(pokers);
    }
}
