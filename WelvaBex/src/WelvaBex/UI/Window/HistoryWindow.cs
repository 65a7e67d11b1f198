/*
 * Lists past games in pages. HistoryWindow derives from LoadMoreListView. Each enable restarts
 * from page 1 through BeginLoad, and FetchGameRecords requests one page. OnResponse appends the
 * records on the main thread and tells the list whether more may follow, which later drives
 * OnMoreLoading. OnItemBind turns each record into a HistoryItemView, which shows the current
 * player's result and spawns one HistoryItemPlayerView per player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SoldaRex;
using WelvaBex.Scene.Hall;

namespace WelvaBex.UI.Window
{
    /// <summary>
    /// 历史牌局信息颗粒视图
    /// </summary>
    public sealed class HistoryItemView : MonoBehaviour
    {
        public GameObject WinImageView;
        public GameObject LoseImageView;
        public Text TableIdView;
        public Text StepView;
        public Text TimeView;
        public Transform PlayerGroupView;

        /// <summary>
        /// Record shown by this item; OnCameraClick also reads it for the replay id.
        /// </summary>
        private GameRecordInfo mRecordInfo;

        public void Bind(GameRecordInfo info)
        {
            mRecordInfo = info;

            UpdateView();
        }

        private void UpdateView()
        {
            // A null record shows the lose marker and empties the row.
            if (mRecordInfo == null)
            {
                WinImageView.SetActive(false);
                LoseImageView.SetActive(true);
                TableIdView.text = "null";
                StepView.text = null;
                TimeView.text = null;
                PlayerGroupView.ClearChild();
                return;
            }

            // The object name becomes table id and step, for example "123456-2".
            name = mRecordInfo.TableId + "-" + mRecordInfo.Step;

            // WinType of the current player: 1 shows the win marker and -1 the lose marker. Any
            // other value, or no matching player (left at 0), shows neither.
            int winType = 0;
            if (!DataValidator.IsNullOrBlank(mRecordInfo.Players))
            {
                GameRecordInfo.PlayerInfo player = null;
                foreach (GameRecordInfo.PlayerInfo item in mRecordInfo.Players)
                {
                    if (item.Id == AppContext.CurrentPlayer.Id)
                    {
                        player = item;
                        break;
                    }
                }
                if (player != null)
                {
                    winType = player.WinType;
                }
            }
            WinImageView.SetActive(winType == 1);
            LoseImageView.SetActive(winType == -1);
            TableIdView.text = string.Format("房号:{0}", mRecordInfo.TableId);
            StepView.text = string.Format("第{0}局", mRecordInfo.Step);
            TimeView.text = mRecordInfo.Time;

            // 更新颗粒视图的玩家信息
            if (!DataValidator.IsNullOrBlank(mRecordInfo.Players))
            {
                // Player rows come from a prefab loaded from Resources; rows with non-positive ids
                // are skipped.
                HistoryItemPlayerView huItemPlayerView = Resources.Load<HistoryItemPlayerView>("Prefabs/Windows/HistoryItemPlayer");
                foreach (GameRecordInfo.PlayerInfo item in mRecordInfo.Players)
                {
                    if (item.Id <= 0)
                    {
                        continue;
                    }
                    HistoryItemPlayerView playerView = Instantiate<HistoryItemPlayerView>(huItemPlayerView);
                    playerView.AppendTo(PlayerGroupView, item);
                }
            }
        }

        public void OnCameraClick()
        {
            GameManager.PlayButtonSFX();
            // The replay id is passed to the table scene through AppContext before that scene is
            // loaded via the loading scene.
            AppContext.SetValue("GameTableRecId", mRecordInfo.CameraId);
            AppContext.LoadScene("GameTableScene", "LoadingScene");
        }
    }

    /// <summary>
    /// 战局历史记录窗口。
    /// </summary>
    public sealed class HistoryWindow : LoadMoreListView<GameRecordInfo>
    {
        public GameObject LoadingView;
        public GameObject EmptyView;

        public Text TotalScore;

        private HistoryItemView mItemPrefabs;

        /// <summary>
        /// Next page to request. It starts at 1 and advances after each successful response.
        /// </summary>
        private int mPageIndex;
        private int mPageSize = 10;
        private bool mIsLoaded;
        private bool mIsCanceled;
        /// <summary>
        /// True while a request is in flight, so OnMoreLoading does not send a second one.
        /// </summary>
        private bool mIsLoading;

        protected override void Awake()
        {
            base.Awake();

            mPageIndex = 1;

            DataSource = new List<GameRecordInfo>();

            mItemPrefabs = Resources.Load<HistoryItemView>("Prefabs/Windows/HistoryItem");
        }

        private void OnEnable()
        {
            StartCoroutine(BeginLoad());
        }

        private IEnumerator BeginLoad()
        {
            AppContext.RemoveValue("Game.Finished");

            if (!LoadingView.activeSelf)
            {
                LoadingView.SetActive(true);
            }

            mPageIndex = 1;
            // Old rows are cleared and the list is told there is nothing more. One frame then
            // passes before the empty view is hidden.
            if (DataSource.Count > 0)
            {
                DataSource.Clear();
                NotifyDataSourceChanged(false);
                yield return 1;
            }
            if (EmptyView.activeSelf)
            {
                EmptyView.SetActive(false);
            }

            TotalScore.text = "-";

            // Waits one second after resetting the view before sending the first request.
            yield return new WaitForSeconds(1f);

            FetchGameRecords();
        }

        private void OnDisable()
        {

        }

        private void FetchGameRecords()
        {
            mIsLoading = true;
            HallBusiness.GetGameRecords(mPageIndex, mPageSize, OnResponse);
        }

        private void OnResponse(GetGameRecordResult response)
        {
            mIsLoading = false;

            if (mIsCanceled)
            {
                return;
            }

            // Blocks the calling thread for a fixed time before the result is handed to the main
            // thread.
            System.Threading.Thread.Sleep(GameConstants.WINDOW_THREAD_SLEEP_TIME);

            InvokeOnMainThread(() =>
            {
                // On failure a message box offers closing the window or retrying; retry restarts
                // from page 1 through BeginLoad.
                if (!response.IsSuccess)
                {
                    UIMessageBox.ShowMessageBox("错误",
                    response.ErrorMessage,
                    new MessageBoxButtonData("取消", data =>
                    {
                        CloseWindow();
                    })
                    {
                        ButtonType = ButtonType.Yellow
                    }
                    , new MessageBoxButtonData("重试", data =>
                    {
                        StartCoroutine(BeginLoad());
                    }));
                }
                else
                {
                    mIsLoaded = true;
                    mPageIndex++;

                    TotalScore.text = response.TotalScore.ToString();

                    var hasRecords = !DataValidator.IsNullOrBlank<GameRecordInfo>(response.Records);
                    if (hasRecords)
                    {
                        DataSource.AddRange(response.Records);
                    }

                    // More pages are assumed only when this page was full. With a page size of 10,
                    // getting 10 records allows more loading; getting 7 or none does not.
                    NotifyDataSourceChanged(hasRecords && !(response.Records.Length < mPageSize));

                    if (LoadingView.activeSelf)
                    {
                        LoadingView.SetActive(false);
                    }

                    // The empty view depends on the total count, so it shows only while no record
                    // has been loaded.
                    if (DataSource.Count == 0)
                    {
                        if (!EmptyView.activeSelf)
                        {
                            EmptyView.SetActive(true);
                        }
                    }
                    else if (EmptyView.activeSelf)
                    {
                        EmptyView.SetActive(false);
                    }
                }
            });
        }

        protected override void OnMoreLoading()
        {
            // Ignored while a request is pending. Otherwise it asks for mPageIndex, which already
            // points at the next page.
            if (mIsLoading)
            {
                return;
            }
            FetchGameRecords();
        }

        protected override GameObject OnItemBind(GameRecordInfo data)
        {
            // Each bound record gets a fresh item instance from the prefab loaded in Awake.
            HistoryItemView itemView = Instantiate<HistoryItemView>(mItemPrefabs);
            itemView.Bind(data);
            return itemView.gameObject;
        }

        public void OnCreateNewGameClick()
        {
            GameManager.PlayButtonSFX();

            // This window is hidden before the next window is opened.
            CloseWindow();

            UIWindowController.CreateWindow("CreateRoomWindow", UIWindowState.Show);
        }

        public void OnJoinGameClick()
        {
            GameManager.PlayButtonSFX();

            CloseWindow();

            UIWindowController.CreateWindow("JoinRoomWindow", UIWindowState.Show);
        }

        public void CloseWindow()
        {
            // Hides through the UIWindow component when there is one; otherwise nothing happens.
            UIWindow window = GetComponent<UIWindow>();
            if (window != null)
            {
                window.HideWindow();
            }
        }
    }
}
