/*
 * Shows one arena's sign-up room. SetWindowData takes the arena and asks ArenaManager.Entry for
 * its detail; on success it starts the BindView coroutine, which fills the panel over several
 * frames. The detail held in mDetail is the shared state: button clicks update its State and call
 * OnStateChanged, and ArenaManager events push rank, online count, waiting and entry-failure
 * updates that are matched by arena id. Handlers are subscribed in OnEnable and removed in
 * OnDisable, and a loading view is shown until BindView swaps it for the panel. Leaving goes
 * through OnWindowHidden, which asks for confirmation when the player is signed up.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelvaBex.Arena;
using WelvaBex.UI;
using WelvaBex.UI.Window;
using SoldaRex;
using WelvaBex.Scene.Hall;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    /// <summary>
    /// 竞技场窗口
    /// </summary>
    public sealed class ArenaRoomWindow : WindowBase
    {
        public GameObject PanelView;
        public GameObject LoadingView;
        public Text TitleView;
        public Image ImageView;
        public Text OnlineNumView;
        public Text ConditionView;
        public Text OpenTimeView;
        public GameObject LongdouView;
        public GameObject TicketView;
        public Text LongdouNumView;
        public Text TicketNumView;
        /// <summary>
        /// PrizeViews are filled in order from the detail's prizes. BindView indexes PrizeLines at
        /// 0 and 1, so that array must hold at least two separators.
        /// </summary>
        public ArenaPrizeItemView[] PrizeViews;
        public GameObject[] PrizeLines;
        public Button BtnJoin;
        public Button BtnQuit;
        public Button BtnEntry;
        public RectTransform ChampionGroup;

        /// <summary>
        /// Set by SetWindowData. Most event handlers compare incoming arena ids with its Id, so it
        /// must be set before those events arrive.
        /// </summary>
        public ArenaInfo ArenaInfo { get; private set; }
        /// <summary>
        /// Detail returned by Entry. It is null until the first Entry answer, which is why
        /// OnRankChanged and OnArenaInfoChanged check it before use.
        /// </summary>
        private ArenaDetail mDetail;
        private ChampionItemView mChampionItemPrefab;
        /// <summary>
        /// Loading window opened by the waiting-for-entry event. It is kept so that the next
        /// waiting event or an entry failure can close it.
        /// </summary>
        private LoadingWindow mEntryLoading;

        private void Awake()
        {
            // Loaded once here and cloned once per champion in BindChampions.
            this.mChampionItemPrefab = Resources.Load<ChampionItemView>("Prefabs/Windows/ChampionItem");
        }

        private void OnEnable()
        {
            // Each time the window is enabled it starts in the loading state; BindView reverses
            // these three settings once the detail has arrived.
            this.LoadingView.SetActive(true);
            this.PanelView.SetActive(false);
            this.ChampionGroup.gameObject.SetActive(false);
            // Each subscription here has a matching removal in OnDisable, so a disabled window
            // receives none of these events.
            ArenaManager.RankChanged += OnRankChanged;
            ArenaManager.ArenaInfoChanged += OnArenaInfoChanged;
            ArenaManager.ArenaWaitforEntry += OnArenaWaitforEntry;
            ArenaManager.ArenaEntryFail += OnArenaEntryFail;
            GameManager.ReLoginSuccess += OnReLoginSuccess;
        }

        private void OnReLoginSuccess()
        {
            // After a re-login, Entry runs again for the arena already shown, which rebinds the
            // whole view from a fresh detail.
            this.SetWindowData(new UIWindowControllerMessage { Data = this.ArenaInfo });
        }

        private void OnDisable()
        {
            ArenaManager.RankChanged -= OnRankChanged;
            ArenaManager.ArenaInfoChanged -= OnArenaInfoChanged;
            ArenaManager.ArenaWaitforEntry -= OnArenaWaitforEntry;
            ArenaManager.ArenaEntryFail -= OnArenaEntryFail;
            GameManager.ReLoginSuccess -= OnReLoginSuccess;
        }

        /// <summary>
        /// 设置窗口数据
        /// </summary>
        public void SetWindowData(UIWindowControllerMessage msg)
        {
            // Cleared first, so a null message or one without an ArenaInfo leaves no earlier arena
            // behind; the error box then closes the window once it is confirmed.
            this.ArenaInfo = null;

            if (msg != null)
            {
                this.ArenaInfo = msg.Data as ArenaInfo;
            }

            if (this.ArenaInfo == null)
            {
                UIMessageBox.ShowMessageBox("错误", "读取竞技场信息失败", new MessageBoxButtonData("确定", d => { this.CloseWindow(); }));
                return;
            }

            this.TitleView.text = this.ArenaInfo.Name;
            // The detail is stored and bound only on success. A failed Entry shows the returned
            // message and closes the window once it is confirmed.
            ArenaManager.Entry(this.ArenaInfo.Id, r =>
            {
                this.InvokeOnMainThread(() =>
                {
                    if (!r.IsSuccess)
                    {
                        UIMessageBox.ShowMessageBox("错误", r.ErrorMessage, new MessageBoxButtonData("确定", d => { this.CloseWindow(); }));
                        return;
                    }

                    this.mDetail = r;
                    this.StartCoroutine(this.BindView());
                });
            });
        }

        private IEnumerator BindView()
        {
            // ChampionGroup is cleared and a frame passes before the panel appears, so a rebind
            // after re-login starts from an empty champion list.
            this.ChampionGroup.ClearChild();
            yield return null;

            this.LoadingView.SetActive(false);
            this.PanelView.SetActive(true);
            this.ChampionGroup.gameObject.SetActive(true);
            // Each yield return null spreads the work over frames: first panel visibility, then
            // texts and prizes, then tickets, then buttons and champions.
            yield return null;

            ImageLoader.Load(this.ImageView, this.ArenaInfo.Image);
            this.OnlineNumView.text = this.mDetail.OnlineText;
            this.OpenTimeView.text = this.mDetail.OpenTimeText;
            this.ConditionView.text = this.mDetail.PlayerNumText;

            // A null or blank prize array counts as zero prizes, which hides every PrizeView.
            var prizeCount = this.mDetail.Prizes.IsNullOrBlank() ? 0 : this.mDetail.Prizes.Length;
            for (var i = 0; i < PrizeViews.Length; i++)
            {
                if (i < prizeCount)
                {
                    PrizeViews[i].Bind(this.mDetail.Prizes[i]);
                    this.PrizeViews[i].gameObject.SetActive(true);
                }
                else
                {
                    this.PrizeViews[i].gameObject.SetActive(false);
                }
            }
            // The separators follow the prize count: 0 or 1 prize shows neither line, 2 prizes
            // show only the first line, and 3 or more show both.
            PrizeLines[0].SetActive(prizeCount > 1);
            PrizeLines[1].SetActive(prizeCount > 2);

            yield return null;

            // Without ticket data both cost views are hidden. Otherwise each cost view is shown
            // only when its amount is above zero, though both texts are written either way.
            if (this.mDetail.Ticket == null)
            {
                this.LongdouView.SetActive(false);
                this.TicketView.SetActive(false);
            }
            else
            {
                this.LongdouView.SetActive(this.mDetail.Ticket.Longdou > 0);
                this.TicketView.SetActive(this.mDetail.Ticket.Ticket > 0);
                this.LongdouNumView.text = $"{this.mDetail.Ticket.Longdou}龙豆";
                this.TicketNumView.text = $"冲冠门票{this.mDetail.Ticket.Ticket}张";
            }

            yield return null;

            this.OnStateChanged();
            // Yielding the nested coroutine means BindView ends only after every champion item has
            // been created, one per frame.
            yield return this.BindChampions(this.mDetail.Champions);
        }

        /// <summary>
        /// 状态改变
        /// </summary>
        private void OnStateChanged()
        {
            // Exactly one of the three buttons is visible: Joined offers quit, Started offers
            // entry, and any other state offers join.
            switch (this.mDetail.State)
            {
                case ArenaState.Joined:
                    this.BtnJoin.gameObject.SetActive(false);
                    this.BtnQuit.gameObject.SetActive(true);
                    this.BtnEntry.gameObject.SetActive(false);
                    break;
                case ArenaState.Started:
                    this.BtnJoin.gameObject.SetActive(false);
                    this.BtnQuit.gameObject.SetActive(false);
                    this.BtnEntry.gameObject.SetActive(true);
                    break;

                default:
                    this.BtnJoin.gameObject.SetActive(true);
                    this.BtnQuit.gameObject.SetActive(false);
                    this.BtnEntry.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// 绑定冲冠者
        /// </summary>
        private IEnumerator BindChampions(IList<ChampionInfo> list, bool append = false, int removedNum = 0)
        {
            // There are two uses. A full bind appends items at the end in list order. An update
            // passes append, so each new item is moved to the top, and then removedNum items are
            // trimmed from the bottom.
            if (list == null)
            {
                yield break;
            }

            foreach (var v in list)
            {
                var view = Instantiate(this.mChampionItemPrefab);
                view.transform.SetParent(this.ChampionGroup, false);
                view.Bind(v);
                if (append)
                {
                    view.transform.SetAsFirstSibling();
                }
                yield return null;
            }

            // Trimming runs after the new items are added, so the last children are the oldest
            // entries. Example: 10 items are shown and 3 arrive, giving 13 children; removedNum 3
            // destroys children 12, 11 and 10.
            if (removedNum > 0)
            {
                var length = this.ChampionGroup.childCount - 1;
                // Walks up from the last child, destroying one per frame, and stops once
                // removedNum reaches zero.
                for (var i = length; i >= 0; i--)
                {
                    if (removedNum == 0)
                    {
                        break;
                    }

                    Destroy(this.ChampionGroup.GetChild(i).gameObject);
                    yield return null;

                    removedNum--;
                }
            }
        }

        /// <summary>
        /// 排行发生改变
        /// </summary>
        /// <param name="array"></param>
        private void OnRankChanged(ChampionInfo[] array)
        {
            // Before Entry answers there is no detail yet; its answer brings the champions.
            if (array.IsNullOrBlank() || this.mDetail == null)
            {
                return;
            }

            // Only rank entries for this arena are kept; an update that is only for other arenas
            // changes nothing.
            ChampionInfo[] items = array.Where(x => x.ArenaId == this.ArenaInfo.Id).ToArray();
            if (items.IsNullOrBlank())
            {
                return;
            }

            if (this.mDetail.Champions.IsNullOrBlank())
            {
                this.mDetail.Champions = new List<ChampionInfo>();
            }

            // New entries go to the front and the list is capped at 10. Example: 8 held plus 4
            // arriving makes 12, so removedNum is 2 and the last two are removed; 5 held plus 4
            // arriving gives -1, so nothing is removed.
            this.mDetail.Champions.InsertRange(0, items);
            var length = this.mDetail.Champions.Count;
            var removedNum = length - 10;
            if (removedNum > 0)
            {
                this.mDetail.Champions.RemoveRange(length - removedNum, removedNum);
            }

            // The same removedNum is passed on, so the views drop as many items from the bottom as
            // the list did.
            this.StartCoroutine(this.BindChampions(items, append: true, removedNum: removedNum));
        }

        /// <summary>
        /// 在线数量改变
        /// </summary>
        private void OnArenaInfoChanged(ArenaChangedInfo info)
        {
            // Only updates for the arena shown here are applied, once Entry has answered with its
            // own count.
            if (info.ArenaId != this.ArenaInfo.Id || this.mDetail == null)
            {
                return;
            }

            // The stored detail and the label are both updated, so they keep the same online text.
            this.InvokeOnMainThread(() =>
            {
                this.mDetail.OnlineText = info.OnlineText;
                this.OnlineNumView.text = this.mDetail.OnlineText;
            });
        }

        /// <summary>
        /// 等待动态桌
        /// </summary>
        private void OnArenaWaitforEntry(ArenaWaitforEntryInfo info)
        {
            // Only the arena id is checked here, not mDetail, so this handler also acts before
            // Entry has answered.
            if (info.ArenaId != this.ArenaInfo.Id)
            {
                return;
            }

            this.InvokeOnMainThread(() =>
            {
                // Any earlier waiting loader is closed first, so only one is open and tracked at a
                // time.
                if (this.mEntryLoading != null)
                {
                    this.mEntryLoading.CloseWindow();
                }

                this.mEntryLoading = LoadingWindow.Show(info.WaitingText);
            });
        }

        /// <summary>
        /// 进入游戏失败
        /// </summary>
        private void OnArenaEntryFail(ArenaEntryFailInfo info)
        {
            if (info.ArenaId != this.ArenaInfo.Id)
            {
                return;
            }

            this.InvokeOnMainThread(() =>
            {
                if (this.mEntryLoading != null)
                {
                    this.mEntryLoading.CloseWindow();
                }

                // Retry joins the table named in the failure through HallBusiness.JoinTable and
                // keeps the room open, while cancel closes the room. A null error message falls
                // back to a default text.
                UIMessageBox.ShowMessageBox("错误", info.ErrorMessage ?? "进入游戏失败", new MessageBoxButtonData("重试", d => { HallBusiness.JoinTable(info.TableId); }),
                    new MessageBoxButtonData("取消", d =>
                    {
                        this.CloseWindow();
                    }));
            });
        }

        /// <summary>
        /// 页面隐藏之后
        /// </summary>
        public void OnWindowHidden()
        {
            // Arenas for which IsDingDian is true close at once, with no Leave call and no prompt.
            if (this.ArenaInfo.IsDingDian())
            {
                this.CloseWindow();
                return;
            }

            // Leave is sent before the prompt, so it happens whichever button the player then
            // picks.
            ArenaManager.Leave(this.ArenaInfo.Id);
            if (this.mDetail.State == ArenaState.Joined)
            {
                // When the player is signed up, 放弃 only dismisses the box and keeps the room open.
                // 确定 calls Quit without a callback and closes the room.
                UIMessageBox.ShowMessageBox("退出竞技场", "您已报名，退出报名页面将取消报名，是否继续？",
                    new MessageBoxButtonData("放弃", d => { }), new MessageBoxButtonData("确定", d => { ArenaManager.Quit(this.ArenaInfo.Id); this.CloseWindow(); }) { ButtonType = ButtonType.Yellow });
                return;
            }

            this.CloseWindow();
        }

        /// <summary>
        /// 规则图标点击
        /// </summary>
        public void OnIntroClick()
        {
            GameManager.PlayButtonSFX();

            // If the created window has no HelpWindow component, it is hidden again and no
            // explanation is requested.
            var window = UIWindowController.CreateWindow("HelpWindow").GetComponent<HelpWindow>();
            if (window == null)
            {
                UIWindowController.SetWindowState("HelpWindow", UIWindowState.Hide);
                return;
            }

            Request req = new Request("hall.arenaHandler.getExplain");
            req.Add("arenaId", this.ArenaInfo.Id);
            // The explanation is fetched for this arena. On failure the help window closes once
            // the error is confirmed; on success it gets the explain data and then its title
            // image.
            req.Execute<Response>(r =>
            {
                this.InvokeOnMainThread(() =>
                {
                    if (!r.IsSuccess)
                    {
                        UIMessageBox.ShowMessageBox("错误", r.ErrorMessage, new MessageBoxButtonData("确定", d => { window.CloseWindow(); }));
                        return;
                    }

                    window.SetWindowData(new UIWindowControllerMessage { Data = r.Get("explain") });
                    window.SetTitleImage(Resources.Load<Sprite>("Images/hall_saizhi_title"));
                });
            });
        }

        /// <summary>
        /// 奖励图标点击
        /// </summary>
        public void OnPrizeClick()
        {
            GameManager.PlayButtonSFX();
            // Nothing opens when there are no prizes.
            if (this.mDetail.Prizes.IsNullOrBlank())
            {
                return;
            }

            // Each prize adds its rank name, its prize name and a blank line, so two prizes give
            // six lines.
            var text = new StringBuilder();
            foreach (var v in this.mDetail.Prizes)
            {
                text.Append(v.RankName).AppendLine();
                text.Append(v.PrizeName).AppendLine().AppendLine();
            }

            var window = UIWindowController.CreateWindow("HelpWindow", text.ToString()).GetComponent<HelpWindow>();
            if (window != null)
            {
                window.SetTitleImage(Resources.Load<Sprite>("Images/hall_bisaijiangli"));
            }
        }

        /// <summary>
        /// 报名
        /// </summary>
        public void OnJoinClick()
        {
            GameManager.PlayButtonSFX();
            ArenaManager.Join(this.ArenaInfo.Id, r =>
            {
                this.InvokeOnMainThread(() =>
                {
                    if (!r.IsSuccess)
                    {
                        UIMessageBox.ShowMessageBox("错误", r.ErrorMessage);
                        return;
                    }

                    // The local state changes only after Join succeeds; OnStateChanged then swaps
                    // the join button for the quit button.
                    this.mDetail.State = ArenaState.Joined;
                    this.OnStateChanged();
                });
            });
        }

        /// <summary>
        /// 退赛
        /// </summary>
        public void OnQuitClick()
        {
            GameManager.PlayButtonSFX();
            ArenaManager.Quit(this.ArenaInfo.Id, r =>
            {
                this.InvokeOnMainThread(() =>
               {
                   if (!r.IsSuccess)
                   {
                       UIMessageBox.ShowMessageBox("错误", r.ErrorMessage);
                       return;
                   }

                   // A successful quit sets the state to Normal, which OnStateChanged maps back to
                   // the join button.
                   this.mDetail.State = ArenaState.Normal;
                   this.OnStateChanged();
               });
            });
        }

        /// <summary>
        /// 进入游戏
        /// </summary>
        public void OnEntryClick()
        {
            GameManager.PlayButtonSFX();
            // The loader is closed on every answer. On a failed Join the error is shown; on
            // success nothing further happens here.
            var loading = LoadingWindow.Show("正在进入游戏......");
            ArenaManager.Join(this.ArenaInfo.Id, r =>
            {
                this.InvokeOnMainThread(() =>
                {
                    loading.CloseWindow();
                    if (!r.IsSuccess)
                    {
                        UIMessageBox.ShowMessageBox("错误", r.ErrorMessage);
                        return;
                    }
                });
            });
        }
    }
}
