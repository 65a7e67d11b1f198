/*
 * Shows the player's bags in a list with a detail pane, and opens the selected bag. Enabling the
 * window starts FetchBags, which shows the loading view and requests the bags. On success it
 * either shows the empty view or fills the list one item per frame through BindItems, selecting
 * the first item. Opening a bag goes through a delayed server call. On success RemoveCurrentBag
 * deletes that item and selects the next first item, or shows the empty view. mList mirrors the
 * bound items, and mCurrentBag is the shared selection that OnItemClick, the open flow and the
 * removal all read and change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using SoldaRex;
using WelvaBex.Scene.Hall;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    public sealed class BagWindow : WindowBase
    {
        public Transform GroupView;
        public Text DetailTitleView;
        public Text DetailTextView;
        public Text DetailTimeView;
        public GameObject BtnOpenView;

        public GameObject ContentLayout;
        public GameObject LoadingView;
        public GameObject EmptyView;

        private BagItemView mItemPrefab;
        private BagItemView mCurrentBag;
        /// <summary>
        /// Holds the BagInfo values in the order they are bound; RemoveCurrentBag checks its count
        /// to decide whether the list is empty.
        /// </summary>
        private List<BagInfo> mList;

        private void OnEnable()
        {
            // A fresh list on every enable, followed by a full refetch.
            mList = new List<BagInfo>();
            StartCoroutine(FetchBags());
        }

        private IEnumerator FetchBags()
        {
            if (ContentLayout.activeSelf)
            {
                ContentLayout.SetActive(false);
            }
            if (EmptyView.activeSelf)
            {
                EmptyView.SetActive(false);
            }
            if (!LoadingView.activeSelf)
            {
                LoadingView.SetActive(true);
            }
            // Waits one frame so the loading state is displayed before the request starts.
            yield return 1;
            HallBusiness.GetBags(r =>
            {
                // Pauses the thread running this callback by WINDOW_THREAD_SLEEP_TIME before the
                // UI update is queued to the main thread.
                Thread.Sleep(GameConstants.WINDOW_THREAD_SLEEP_TIME);
                InvokeOnMainThread(() =>
                {
                    if (!r.IsSuccess)
                    {
                        // On failure the loading view stays up; Retry starts FetchBags again and
                        // Cancel closes the window.
                        UIMessageBox.ShowMessageBox("错误", r.ErrorMessage, false, null,
                            new MessageBoxButtonData("取消", data => CloseWindow())
                            {
                                ButtonType = ButtonType.Yellow
                            },
                            new MessageBoxButtonData("重试", data => StartCoroutine(FetchBags())));
                    }
                    else
                    {
                        LoadingView.SetActive(false);
                        // Old data and child views are cleared only once a successful response
                        // arrives.
                        mList.Clear();
                        GroupView.ClearChild();
                        if (DataValidator.IsNullOrBlank(r.Bags))
                        {
                            EmptyView.SetActive(true);
                        }
                        else
                        {
                            ContentLayout.SetActive(true);
                            mList.AddRange(r.Bags);
                            StartCoroutine(BindItems());
                        }
                    }
                });
            });
        }

        private IEnumerator BindItems()
        {
            // The prefab is loaded on first use and kept for later binds.
            if (mItemPrefab == null)
            {
                mItemPrefab = Resources.Load<BagItemView>("Prefabs/Windows/BagItem");
                yield return 1;
            }
            int index = 0;
            foreach (var item in mList)
            {
                var view = Instantiate(mItemPrefab);
                view.transform.SetParent(GroupView, false);
                view.Bind(item);
                view.Click += OnItemClick;
                // Only the first item, index 0, is highlighted and selected; the post-increment
                // moves the index past it for every later item.
                if (index++ == 0)
                {
                    view.IsHighlight = true;
                    OnItemClick(view);
                }
                yield return 1;
            }
        }

        private void OnItemClick(BagItemView data)
        {
            // Clicking the selected item again does nothing.
            if (mCurrentBag == data)
            {
                return;
            }
            if (mCurrentBag != null)
            {
                mCurrentBag.IsHighlight = false;
            }
            mCurrentBag = data;
            // A null item or one without a Bag clears the detail pane and hides the open button,
            // though it still becomes mCurrentBag.
            if (data == null || data.Bag == null)
            {
                DetailTitleView.text = null;
                DetailTextView.text = null;
                DetailTimeView.text = null;
                if (BtnOpenView.activeSelf)
                {
                    BtnOpenView.SetActive(false);
                }
            }
            else
            {
                data.IsHighlight = true;
                DetailTitleView.text = data.Bag.Name;
                DetailTextView.text = data.Bag.Text;
                DetailTimeView.text = data.Bag.Expires;
                if (!BtnOpenView.activeSelf)
                {
                    BtnOpenView.SetActive(true);
                }
            }
        }

        public void OnOpenClick()
        {
            GameManager.PlayButtonSFX();
            if (mCurrentBag == null)
            {
                UIGameToastController.AddToast(new GameToastData("您尚未选定背包信息"));
                return;
            }
            LoadingWindow loading = null;
            // Type 1 bags first ask which conversion to apply; the three buttons pass changeType
            // 0, 1 or 2, and each shows its own loading window before DoOpenBag.
            if (mCurrentBag.Bag.Type == 1)
            {
                UIMessageBox.ShowMessageBox("提示", "是否需要将红包转为龙币或龙豆？",
                    false, null,
                    new MessageBoxButtonData("不转", d =>
                    {
                        loading = LoadingWindow.Show("请稍后......");
                        StartCoroutine(DoOpenBag(loading));
                    }),
                    new MessageBoxButtonData("转为龙币", d =>
                    {
                        loading = LoadingWindow.Show("请稍后......");
                        StartCoroutine(DoOpenBag(loading, 1));
                    }),
                    new MessageBoxButtonData("转为龙豆", d =>
                    {
                        loading = LoadingWindow.Show("请稍后......");
                        StartCoroutine(DoOpenBag(loading, 2));
                    })
                    );
            }
            else
            {
                loading = LoadingWindow.Show("请稍后......");
                StartCoroutine(DoOpenBag(loading));
            }

        }

        private IEnumerator DoOpenBag(LoadingWindow loading, int changeType = 0)
        {
            // One second passes before the request, and mCurrentBag is read only then, when UseBag
            // is called.
            yield return new WaitForSeconds(1f);
            HallBusiness.UseBag(mCurrentBag.Bag.Id, changeType,
                r =>
                {
                    InvokeOnMainThread(() =>
                    {
                        // The loading window closes on every outcome; only success removes the bag
                        // from the list.
                        loading.CloseWindow();
                        if (!r.IsSuccess)
                        {
                            UIMessageBox.ShowMessageBox("错误", r.ErrorMessage);
                        }
                        else
                        {
                            StartCoroutine(RemoveCurrentBag());
                        }
                    });
                });
        }

        private IEnumerator RemoveCurrentBag()
        {
            if (mCurrentBag == null)
            {
                yield break;
            }
            // The bag is removed from mList by its BagInfo and its view is deactivated, so it
            // disappears at once.
            mList.Remove(mCurrentBag.Bag);
            mCurrentBag.gameObject.SetActive(false);
            Destroy(mCurrentBag.gameObject);
            mCurrentBag = null;
            // Destroy takes effect at the end of the frame, so this yield lets childCount and
            // GetChild(0) reflect the removal.
            yield return 1;
            if (mList.Count == 0 || GroupView.childCount == 0)
            {
                EmptyView.SetActive(true);
                ContentLayout.SetActive(false);
            }
            else
            {
                // The first remaining item becomes the selection; because mCurrentBag is now null,
                // OnItemClick does not return early.
                var view = GroupView.GetChild(0).GetComponent<BagItemView>();
                OnItemClick(view);
            }
        }

    }
}
