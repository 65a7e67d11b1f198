/*
 * Notice window that fetches news from HallBusiness, lists each item's title in a group and shows
 * the selected item's picture. FetchNews puts the views into the loading state. Its callback then
 * offers a retry through a message box, shows the empty view, or reveals the content and starts
 * BindItems. The first bound item is selected automatically. OnItemClick moves the highlight to
 * the clicked item, resets the picture to a blank sprite and loads the item's image URL if it has
 * one. Clicking the picture passes the selected item's action string to the game action handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using WelvaBex.Scene.Hall;
using SoldaRex;

namespace WelvaBex.UI.Window
{
    public sealed class NoticeWindow : WindowBase
    {
        public Transform GroupView;
        public Image ImageView;

        public GameObject LoadingView;
        public GameObject EmptyView;
        public GameObject ContentView;

        private NoticeItemView mCurrentItem;
        /// <summary>
        /// Loaded in Start before the first fetch. It is shown on every selection change, so the
        /// previous picture does not stay while the new one loads or when the item has no image.
        /// </summary>
        private Sprite mBlankSprite;

        private void Start()
        {
            this.mBlankSprite = Resources.Load<Sprite>("Images/blank");
            this.FetchNews();
        }

        private void FetchNews()
        {
            if (!this.LoadingView.activeSelf)
                this.LoadingView.SetActive(true);
            if(this.EmptyView.activeSelf)
                this.EmptyView.SetActive(false);
            if(this.ContentView.activeSelf)
                this.ContentView.SetActive(false);
            
            HallBusiness.GetNews(r =>
            {
                if (!r.IsSuccess)
                {
                    // Retry calls FetchNews again, which first resets the views to the loading
                    // state.
                    UIMessageBox.ShowMessageBox("错误", r.ErrorMessage,
                        new MessageBoxButtonData("取消", data => this.CloseWindow()) {ButtonType = ButtonType.Yellow},
                        new MessageBoxButtonData("重试", data => this.FetchNews()));
                    return;
                }
                this.LoadingView.SetActive(false);
                if (r.News.IsNullOrBlank())
                {
                    this.EmptyView.SetActive(true);
                    return;
                }
                this.ContentView.SetActive(true);
                this.StartCoroutine(this.BindItems(r.News));
            });
        }

        private IEnumerator BindItems(IList<NewsInfo> list)
        {
            var prefab = Resources.Load<NoticeItemView>("Prefabs/Windows/NoticeItem");
            var index = 0;
            foreach (var item in list)
            {
                var view = Instantiate(prefab);
                view.transform.SetParent(this.GroupView, false);
                view.Bind(item);
                view.Click += this.OnItemClick;
                // index++ == 0 is true only for the first item. That item is selected through
                // OnItemClick, so it gets the highlight and its image. Later items get an explicit
                // false, so their normal look is applied.
                if (index++ == 0)
                    this.OnItemClick(view);
                else
                    view.IsHighlight = false;
                yield return 1;
            }
        }

        private void OnItemClick(NoticeItemView obj)
        {
            // Clicking the current item again does nothing, so its image is not reloaded.
            if (this.mCurrentItem == obj)
                return;
            if (this.mCurrentItem != null)
                this.mCurrentItem.IsHighlight = false;
            this.mCurrentItem = obj;
            this.ImageView.sprite = this.mBlankSprite;
            if (this.mCurrentItem != null)
            {
                this.mCurrentItem.IsHighlight = true;
                if (!this.mCurrentItem.NewsInfo.ImageUrl.IsNullOrBlank())
                    ImageLoader.Load(this.ImageView, this.mCurrentItem.NewsInfo.ImageUrl);
            }
        }

        public void OnImageClick()
        {
            // With no selection, for example while the list is still empty, the click is ignored.
            if (this.mCurrentItem == null)
                return;
            if (!this.mCurrentItem.NewsInfo.Action.IsNullOrBlank())
                SoldaRex.GameActions.GameActionHandler.Analysis(this.mCurrentItem.NewsInfo.Action);
        }
    }
}
