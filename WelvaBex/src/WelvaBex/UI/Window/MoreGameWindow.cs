/*
 * Shows a list of further games fetched from the hall. On start it shows the loading view, waits
 * one second in a coroutine, then asks HallBusiness for the list. The response is handled on the
 * main thread: a failure raises a message box whose buttons close the window or rerun the fetch,
 * an empty list shows the empty view, and otherwise one item per game is cloned from the prefab
 * loaded in Awake, one per frame.
 */
using System.Collections;

using UnityEngine;

using WelvaBex.Scene.Hall;

using SoldaRex;

namespace WelvaBex.UI.Window
{
    public sealed class MoreGameWindow : WindowBase
    {
        public Transform ContentView;

        public GameObject LoadingView;

        public GameObject EmptyView;

        /// <summary>
        /// Loaded once in Awake, which runs before Start begins the fetch, and cloned for every
        /// game entry.
        /// </summary>
        private MoreGameItemView mPrefab;

        private void Awake()
        {
            this.mPrefab = Resources.Load<MoreGameItemView>("Prefabs/Windows/MoreGameItem");
        }

        private void Start()
        {
            if (!this.LoadingView.activeSelf)
                this.LoadingView.SetActive(true);
            if(this.EmptyView.activeSelf)
                this.EmptyView.SetActive(false);
            this.StartCoroutine(this.FetchMoreGames());
        }

        private IEnumerator FetchMoreGames()
        {
            yield return new WaitForSeconds(1);
            HallBusiness.GetMoreGames(this.OnResponse);
        }

        private void OnResponse(GetMoreGamesResult response)
        {
            this.InvokeOnMainThread(()=>
            {
                if (!response.IsSuccess)
                {
                    UIMessageBox.ShowMessageBox("错误", response.ErrorMessage,
                        new MessageBoxButtonData("取消", data => this.CloseWindow()){ButtonType = ButtonType.Yellow},
                        new MessageBoxButtonData("重试", data => this.StartCoroutine(this.FetchMoreGames())));
                    // On failure the loading view stays visible, so a retry continues from the
                    // loading state.
                    return;
                }

                if (this.LoadingView.activeSelf)
                    this.LoadingView.SetActive(false);

                if (response.Games.IsNullOrBlank())
                {
                    if (!this.EmptyView.activeSelf)
                        this.EmptyView.SetActive(true);
                    return;
                }

                this.StartCoroutine(this.BindItems(response.Games));
            });
        }

        private IEnumerator BindItems(MoreGameInfo[] list)
        {
            foreach (var item in list)
            {
                var view = Instantiate(this.mPrefab);
                view.Bind(item);
                view.transform.SetParent(this.ContentView, false);
                // Yields once per item, so a long list is built over several frames with one clone
                // per frame.
                yield return 1;
            }
        }
    }
}
