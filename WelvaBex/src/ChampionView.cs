/*
 * Shows a list of champion entries under Group. On start and after each re-login it asks the
 * server for the full list and rebuilds every child. On each rank change it puts the new entries
 * first and trims the list to ten. Handlers are attached in Start and detached in OnDestroy. The
 * fetch reply is handled on the main thread and is dropped once the object is destroyed. Bind is a
 * coroutine that adds one item view per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SoldaRex;
using SoldaRex.UI;
using WelvaBex;
using WelvaBex.Arena;
using WelvaBex.UI.Window;
public class ChampionView : MonoBehaviourBase
{
    public GameObject Group;
    /// <summary>
    /// Holds at most ten entries after a rank change, in the same order as Group's children.
    /// </summary>
    private List<ChampionInfo> mChampions = new List<ChampionInfo>();

    private void Start()
    {
        ArenaManager.RankChanged += OnRankChanged;
		GameManager.ReLoginSuccess += OnReLoginSuccess;
        Fetch();
    }

    private void Fetch()
    {
        new Request("hall.gameHandler.getIndexChampions").Execute<GetChampionResult>(r =>
        {
            InvokeOnMainThread(() =>
            {
                if (r.IsSuccess && !IsDestroy)
                {
                    // A successful fetch replaces what rank changes gathered before it.
                    mChampions = r.Champions.ToList();
                    StartCoroutine(Bind(mChampions));
                }
            });
        });
    }

	private void OnReLoginSuccess()
	{
		Fetch();
	}

    protected override void OnDestroy()
    {
        ArenaManager.RankChanged -= OnRankChanged;
		GameManager.ReLoginSuccess -= OnReLoginSuccess;
        base.OnDestroy();
    }

    private void OnRankChanged(ChampionInfo[] obj)
    {
        // New entries go to the front, then everything past ten is cut from the end. For example,
        // 8 held plus 4 new gives 12, so removedNum is 2 and indexes 10 and 11 are removed.
        mChampions.InsertRange(0, obj);
        var count = mChampions.Count;
        var removedNum = count - 10;
        if (removedNum > 0)
        {
            mChampions.RemoveRange(count - removedNum, removedNum);
        }

        // Only the new entries are bound, each placed first, and the same number of children as
        // were trimmed is removed from the end of Group. A removedNum of zero or less removes
        // nothing.
        StartCoroutine(Bind(obj, append: true, removedNum: removedNum));
    }

    private IEnumerator Bind(IList<ChampionInfo> list, bool append = false, int removedNum = 0)
    {
        if (!append)
        {
            Group.ClearChild();
        }

        foreach (var item in list)
        {
            var ItemView = ChampionItemView.Create(Group);
            ItemView.Bind(item);
            if (append)
            {
                ItemView.transform.SetAsFirstSibling();
            }
            yield return 1;
        }

        if (removedNum > 0)
        {
            // Children are destroyed from the last one backwards, one per frame.
            var index = Group.transform.childCount - 1;
            while (removedNum != 0)
            {
                Destroy(Group.transform.GetChild(index).gameObject);
                yield return 1;
                index--;
                removedNum--;
            }
        }
    }
}
