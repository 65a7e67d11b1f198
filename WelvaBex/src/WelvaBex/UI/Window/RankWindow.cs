/*
 * Leaderboard window with a row of arena-type tabs and a rank list for the chosen tab.
 * SetWindowData requests the index tops. On the main thread it either shows an error that closes
 * the window or starts BindTopsInfo. BindTopsInfo clears both groups, hides the loading view and
 * builds one tab per entry, one per frame. The first tab is then selected unless a tab is already
 * current. Each selection runs BindRankItems for that tab's ranks and adds the player's own rank
 * as the last row. Disabling the window destroys the rank rows.
 */
using System.Collections;
using UnityEngine;

using WelvaBex.Arena;

using SoldaRex;


namespace WelvaBex.UI.Window
{
    public sealed class RankWindow : WindowBase
    {
        public RectTransform RankTypeGroup;
        public RectTransform RankGroup;

        public GameObject LoadingView;

        private ArenaTypeItemView mArenaTypePrefab;
        private RanklItemView mRankNormalPrefab;
        private RanklItemView mRankTopPrefab;

        private ArenaTypeItemView mCurrentType;
        /// <summary>
        /// Handle of the running BindRankItems, kept so a new tab selection can stop it before
        /// starting another.
        /// </summary>
        private Coroutine mBindRankItems;

        private void Awake()
        {
            mArenaTypePrefab = Resources.Load<ArenaTypeItemView>("Prefabs/Windows/ArenaTypeItem");
            mRankNormalPrefab = Resources.Load<RanklItemView>("Prefabs/Windows/RankNormalItem");
            mRankTopPrefab = Resources.Load<RanklItemView>("Prefabs/Windows/RankTopItem");
        }

        private void OnEnable()
        {
            this.LoadingView.SetActive(true);
            this.RankTypeGroup.gameObject.SetActive(false);
            this.RankTypeGroup.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            // Destroy takes effect at the end of the frame, so childCount and the child indices
            // stay stable during this loop.
            for (var i = 0; i < this.RankGroup.childCount; i++)
            {
                var child = this.RankGroup.GetChild(i);
                Destroy(child.gameObject);
            }
        }

        public void SetWindowData(UIWindowControllerMessage msg)
        {
            new Request("hall.gameHandler.getIndexTop").Execute<RankInfo>(response =>
            {
                this.InvokeOnMainThread(() =>
                {
                    if (!response.IsSuccess)
                    {
                        UIMessageBox.ShowMessageBox("错误", response.ErrorMessage,
                            new MessageBoxButtonData("确定", data => CloseWindow()));
                        return;
                    }
                    this.StartCoroutine(this.BindTopsInfo(response.Tops));
                });
            });
        }

        private IEnumerator BindTopsInfo(RankTopsInfo[] tops)
        {
            RankGroup.ClearChild();
            RankTypeGroup.ClearChild();

            this.LoadingView.SetActive(false);
            this.RankTypeGroup.gameObject.SetActive(true);
            this.RankTypeGroup.gameObject.SetActive(true);

            yield return 1;

            // An empty or null tops array leaves the tab row visible but empty, and no tab gets
            // selected.
            if (tops.IsNullOrBlank())
                yield break;
            foreach (var item in tops)
            {
                var prefab = Instantiate(this.mArenaTypePrefab);
                prefab.transform.SetParent(this.RankTypeGroup, false);
                prefab.Bind(item);
                prefab.Click += this.OnArenaTypeClick;
                yield return 1;
            }
            // The first tab is selected automatically only if no tab is current yet.
            if (this.mCurrentType == null && this.RankTypeGroup.childCount > 0)
            {
                var prefab = this.RankTypeGroup.GetChild(0).gameObject.GetComponent<ArenaTypeItemView>();
                if(prefab != null)
                    this.OnArenaTypeClick(prefab);
            }
        }

        private IEnumerator BindRankItems(RankTopsItem[] list, RankTopsItem myRank)
        {
            this.RankGroup.ClearChild();
            yield return 1;
            if (list.IsNullOrBlank())
                yield break;
            foreach (var item in list)
            {
                // Ranks 1, 2 and 3 use the top prefab, while 0, negative ranks and 4 upward use
                // the normal one; for example, rank 3 is top and rank 4 is normal.
                var itemView = (item.Rank <= 3 && item.Rank > 0) ? Instantiate(this.mRankTopPrefab) : Instantiate(this.mRankNormalPrefab);
                itemView.Bind(item);
                itemView.transform.SetParent(this.RankGroup, false);
                yield return 1;
            }

            // The player's own entry is appended after the list, using the same rank rule as the
            // other rows.
            var myItemView = myRank.Rank <= 3 && myRank.Rank > 0 ? Instantiate(this.mRankTopPrefab) : Instantiate(this.mRankNormalPrefab);
            myItemView.Bind(myRank);
            myItemView.transform.SetParent(this.RankGroup, false);
            yield return 1;

            // Moves the rank group back to its origin once all rows exist.
            this.RankGroup.anchoredPosition = Vector2.zero;
        }

        private void OnArenaTypeClick(ArenaTypeItemView obj)
        {
            // Clicking the current tab does nothing, so its list is not rebuilt.
            if (this.mCurrentType == obj)
                return;
            if (this.mCurrentType != null)
                this.mCurrentType.IsHighlight = false;
            this.mCurrentType = obj;
            this.mCurrentType.IsHighlight = true;
            // The list of an earlier tab may still be filling; it stops here.
            if (this.mBindRankItems != null)
                this.StopCoroutine(this.mBindRankItems);
            this.mBindRankItems = this.StartCoroutine(this.BindRankItems(obj.TopInfo.Ranks, obj.TopInfo.MyRanks));
        }
    }
}
