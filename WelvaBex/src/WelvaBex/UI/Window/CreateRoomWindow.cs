/*
 * Collects house rules and a round option for a new table, then asks the hall to create it.
 * Choosing a play type rebuilds the main view and replaces mConfig with defaults, and the option
 * handlers then edit fields of that mConfig. Round options are built once in Awake from the cached
 * game settings, and the selected option sets mCardConfig and the tip. Creating the table waits
 * one second, calls HallBusiness.CreateTable, and handles the reply on the main thread in one of
 * three ways: an error box, an agent-room dialog, or a progress text.
 */
using SoldaRex;
using SoldaRex.GameTable;
using SoldaRex.Models;
using SoldaRex.PlatformBridge;
using WelvaBex.Scene.GameTable;
using WelvaBex.Scene.Hall;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    /// <summary>
    /// 创建游戏桌的窗口。
    /// </summary>
    public sealed class CreateRoomWindow : WindowBase
    {
        /// <summary>
        /// 获取或设置玩家拥有的钱数的视图。
        /// </summary>
        public Text MoneyValueView;

        /// <summary>
        /// 获取或设置玩家拥有的卡数的视图。
        /// </summary>
        public Text CardValueView;

        /// <summary>
        /// 获取或设置游戏优化的提示视图。
        /// </summary>
        public Text TipsView;

        /// <summary>
        /// 获取或设置四动分游戏配置项目的视图。
        /// </summary>
        public CheckItem FourMarkView;

        /// <summary>
        /// 获取或设置一炮双响游戏配置项目视图。
        /// </summary>
        public CheckItem YiPaoShuangXiangView;

        /// <summary>
        /// 获取或设置用于游戏的最大局数的视图。
        /// </summary>
        public ToggleGroup MaxStepGroup;

        /// <summary>
        /// 获取或设置一组游戏类型高亮显示的视图。
        /// </summary>
        public GameObject[] HighLightViews;

        /// <summary>
        /// 获取或设置一组游戏类型的主视图。
        /// </summary>
        public GameObject[] MainViews;

        /// <summary>
        /// 获取或设置主视图的容器。
        /// </summary>
        public GameObject MainGroup;

        /// <summary>
        /// 自动购买房卡。
        /// </summary>
        private bool mAutoBuyCard = true;

        /// <summary>
        /// 获取或设置选择项目的视图预设。
        /// </summary>
        private CheckItem mCheckItemPrefab;

        /// <summary>
        /// 获取或设置游戏的设置。
        /// </summary>
        private GameSettings mGameSettings;

        /// <summary>
        /// 获取或设置出牌时的配置。
        /// </summary>
        private GameTableConfig mConfig;

        /// <summary>
        /// 获取或设置一个值，指示是否是代开，默认不是代开。
        /// </summary>
        private bool mIsAgent;

        /// <summary>
        /// 获取或设置当前选择的卡配置。
        /// </summary>
        private CardConfig mCardConfig;

        /// <summary>
        /// 获取或设置当前选择的卡数。
        /// </summary>
        private CheckItem mCurrentItem;

        /// <summary>
        /// OnClickPlayType(0) must run first so mConfig exists before any option handler writes to
        /// it. The settings must be read before UpdateMaxStep builds the round options.
        /// </summary>
        private void Awake()
        {
            OnClickPlayType(0);
            mGameSettings = AppContext.GetValue<GameSettings>("Game.Settings", null);

            // Unsubscribed only in OnDestroy, so a hidden window still reacts to a relogin.
            GameManager.ReLoginSuccess += OnReLoginSuccess;

            UpdateMaxStep();
        }

        /// <summary>
        /// The player-changed handler is active only while the window is enabled, so the figures
        /// are refreshed on each enable to pick up changes made while hidden.
        /// </summary>
        private void OnEnable()
        {
            AppContext.CurrentPlayerChanged += OnCurrentPlayerChanged;
            UpdateMoneyAndCard();
        }

        private void OnDisable()
        {
            AppContext.CurrentPlayerChanged -= OnCurrentPlayerChanged;
        }

        protected override void OnDestroy()
        {
            GameManager.ReLoginSuccess -= OnReLoginSuccess;
            base.OnDestroy();
        }

        private void OnReLoginSuccess()
        {
            // The round option list is not rebuilt here; only the current choice is looked up
            // again.
            mGameSettings = AppContext.GetValue<GameSettings>("Game.Settings", null);
            // Re-resolves the selected round option against the reloaded settings; mCurrentItem is
            // the default option until the user changes it.
            OnMaxStepValueChanged(mCurrentItem);
        }

        /// <summary>
        /// Creates one CheckItem per card config, labelled with its round count, and checks the
        /// first so a card config and tip exist without user input. For example, rounds 8 and 16
        /// give "8局" (checked) and "16局".
        /// </summary>
        private void UpdateMaxStep()
        {
            // Without configs no items are created and mCardConfig stays null, so OnCreateClick
            // shows an error.
            if (mGameSettings == null || DataValidator.IsNullOrBlank(mGameSettings.CardConfigs))
            {
                Debug.LogWarning("配置缓存中没有房卡配置项目");
                return;
            }

            if (mCheckItemPrefab == null)
            {
                mCheckItemPrefab = Resources.Load<CheckItem>("Prefabs/CheckItem");
            }

            int index = 0;
            foreach (var config in mGameSettings.CardConfigs)
            {
                var item = Instantiate(mCheckItemPrefab);
                item.transform.SetParent(MaxStepGroup.transform, false);

                // The item id carries the config Type, which OnMaxStepValueChanged matches back to
                // the config.
                item.Id = config.Type;
                item.Text = string.Format("{0}局", config.Round);
                item.Group = MaxStepGroup;
                item.ValueChanged += OnMaxStepValueChanged;

                // Post-increment means only the first config, at index 0, takes this branch.
                if (index++ == 0)
                {
                    item.Checked = true;
                    mCurrentItem = item;
                    OnCardConfigChanged(config);
                }
            }
        }

        /// <summary>
        /// Finds the first config whose Type equals the item id, so with duplicate types the
        /// earliest wins. An unmatched id logs a warning and leaves the current item and card
        /// config unchanged.
        /// </summary>
        private void OnMaxStepValueChanged(CheckItem target)
        {
            if (mGameSettings == null || DataValidator.IsNullOrBlank(mGameSettings.CardConfigs))
            {
                return;
            }

            CardConfig result = null;
            foreach (var item in mGameSettings.CardConfigs)
            {
                if (item.Type == target.Id)
                {
                    result = item;
                    break;
                }
            }

            if (result == null)
            {
                Debug.LogWarning("找不到指定的房卡配置：" + target.Id);
                return;
            }

            mCurrentItem = target;
            OnCardConfigChanged(result);
        }

        private void OnCardConfigChanged(CardConfig config)
        {
            if (config == null)
            {
                return;
            }

            mCardConfig = config;
            if (mCardConfig == null)
            {
                TipsView.text = null;
                return;
            }

            // For example, Round 8 and Cost 2 give "游戏共8局，消耗2张房卡".
            TipsView.text = string.Format("游戏共{0}局，消耗{1}张房卡", mCardConfig.Round, mCardConfig.Cost);
        }

        private void UpdateMoneyAndCard()
        {
            if (AppContext.CurrentPlayer != null)
            {
                MoneyValueView.text = AppContext.CurrentPlayer.Money.ToString();
                CardValueView.text = AppContext.CurrentPlayer.Cards.ToString();
            }
        }

        /// <summary>
        /// The Text views are written inside InvokeOnMainThread, whichever thread raised the event.
        /// </summary>
        private void OnCurrentPlayerChanged(PlayerInfo player)
        {
            InvokeOnMainThread(() =>
            {
                UpdateMoneyAndCard();
            });
        }

        public void OnMoneyClick()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.CreateWindow("RechargeWindow");
        }

        public void OnCardClick()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.CreateWindow("BuyCardWindow");
        }

        /// <summary>
        /// Passed to CreateTable as the auto-buy flag; it starts true.
        /// </summary>
        public void OnAutoBuyCardChanged(Toggle toggle)
        {
            GameManager.PlayButtonSFX();
            mAutoBuyCard = toggle.isOn;
        }

        /// <summary>
        /// 在最小点数被更改时发生。
        /// </summary>
        /// <param name="item"></param>
        public void OnMinPointsChanged(CheckItem item)
        {
            // Like the other radio-style handlers, this acts only when an item becomes checked, so
            // unchecking the previous choice is ignored. The id text is the value: "15" sets
            // MinPoints to 15.
            if (item.Checked)
            {
                mConfig.MinPoints = item.Id.ToInt();
            }
        }

        /// <summary>
        /// 在每一分兑换金币的数值发生更改是发生。
        /// </summary>
        /// <param name="item"></param>
        public void OnPointToScoreChanged(CheckItem item)
        {
            if (item.Checked)
            {
                mConfig.PointToScore = item.Id.ToInt();
            }
        }

        /// <summary>
        /// 胡方式更改时发生。
        /// </summary>
        /// <param name="item"></param>
        public void OnWinBySelfTypeChanged(CheckItem item)
        {
            if (item.Checked)
            {
                mConfig.WinBySelfType = item.Id.ToEnum<GameTableConfig.GameWinBySelfType>();
            }
        }

        /// <summary>
        /// 是否是只能自摸时发生。
        /// </summary>
        /// <param name="item"></param>
        public void OnWinBySelfOnlyChanged(CheckItem item)
        {
            // One handler serves three items, told apart by id. "2" sets DoubleWinner. "1" sets
            // WinBySelfOnly to the opposite of its check. Any other id sets WinBySelfOnly
            // directly; while that item is checked, the YiPaoShuangXiang view is unchecked and
            // cannot be checked.
            if (item.Id == "2")
            {
                mConfig.DoubleWinner = item.Checked;
            }
            else if (item.Id == "1")
            {
                mConfig.WinBySelfOnly = !item.Checked;
            }
            else
            {
                mConfig.WinBySelfOnly = item.Checked;

                YiPaoShuangXiangView.Checkable = !item.Checked;
                if (item.Checked)
                {
                    YiPaoShuangXiangView.Checked = false;
                }
            }
        }

        /// <summary>
        /// 其它游戏配置改变时发生。
        /// </summary>
        /// <param name="item"></param>
        public void OnMarksChanged(CheckItem item)
        {
            // Ids 0 to 2 address the three Marks flags, and other ids are ignored. FourMarkView is
            // checkable only while at least one mark is on, but mConfig.FourMark itself is not
            // reset here.
            int index = item.Id.ToInt();
            if (index >= 0 && index < 3)
            {
                mConfig.Marks[index] = item.Checked;
                FourMarkView.Checkable = mConfig.Marks.Any(x => x);
            }
        }

        /// <summary>
        /// 四动分游戏配置时发生。
        /// </summary>
        public void OnFourMarkChanged(CheckItem item)
        {
            mConfig.FourMark = item.Checked;
        }

        /// <summary>
        /// 特殊胡牌型游戏配置时发生。
        /// </summary>
        public void OnSpecialHuChanged(CheckItem item)
        {
            mConfig.SpecialHu = item.Checked;
        }

        /// <summary>
        /// 游戏类型时发生更改时发生。
        /// </summary>
        /// <param name="item"></param>
        public void OnGameModeChanged(CheckItem item)
        {
            if (item.Checked)
            {
                mConfig.IsP2p = item.Id.ToBoolean();
            }
        }

        /// <summary>
        /// 在代理游戏时选项发生改变时。
        /// </summary>
        /// <param name="item"></param>
        public void OnAgentChanged(CheckItem item)
        {
            // Agent mode makes a successful creation show the room-number dialog instead of the
            // progress text.
            mIsAgent = item.Checked;
        }

        /// <summary>
        /// 在创建按均被点击时发生。
        /// </summary>
        public void OnCreateClick()
        {
            // mCardConfig is null only if no card config was ever chosen, so creation is refused
            // before any request.
            GameManager.PlayButtonSFX();

            if (mCardConfig == null)
            {
                UIMessageBox.ShowMessageBox("错误", "房卡配置信息不存在");
                return;
            }

            // The coroutine closes this loading window on failure and in agent mode; otherwise it
            // only changes the text.
            var window = LoadingWindow.Show("正在创建房间......");
            StartCoroutine(DoCreateGame(window));
        }

        /// <summary>
        /// 执行创建房间的过程。
        /// </summary>
        /// <param name="loading"></param>
        /// <returns></returns>
        private IEnumerator DoCreateGame(LoadingWindow loading)
        {
            yield return new WaitForSeconds(1);

            // mConfig is sent as the option handlers have edited it since the last play-type
            // switch.
            HallBusiness.CreateTable(mConfig, mCardConfig.Type, mAutoBuyCard, mIsAgent, (r) =>
            {
                InvokeOnMainThread(() =>
                {
                    if (!r.IsSuccess)
                    {
                        loading.CloseWindow();
                        // Code 407 gets a box whose OK button opens BindParentIdWindow; every
                        // other failure gets a plain OK box.
                        if ((int)r.Code == 407)
                        {
                            UIMessageBox.ShowMessageBox("错误", r.ErrorMessage, new MessageBoxButtonData("确定", (d) =>
                              {
                                  UIWindowController.CreateWindow("BindParentIdWindow");
                              }));
                        }
                        else UIMessageBox.ShowMessageBox("错误", r.ErrorMessage, "确定");
                        return;
                    }

                    // For an agent-opened room both windows close and a box with its mask disabled
                    // offers copying the room id and sharing an invite. Both buttons leave the box
                    // open.
                    if (mIsAgent)
                    {
                        loading.CloseWindow();
                        CloseWindow();

                        var message = string.Format("代开房号：{0}，您现在可以邀请好友参与了\n[{1}]", r.Id, r.Title);
                        var box = UIMessageBox.ShowMessageBox("提示", message);
                        box.SetMaskEnabled(false);
                        box.AddButton(new MessageBoxButtonData("复制房号", d =>
                        {
                            PlatformManager.Current.SetClipboard(r.Id);
                        })
                        {
                            ButtonType = ButtonType.Yellow,
                            CloseBoxOnClick = false,
                        });
                        box.AddButton(new MessageBoxButtonData("邀请好友", d =>
                        {
                            // For example, title T and id 123456 give
                            // "我在星河桂林字牌玩T，房号：123456，速度来加入！".
                            var copyWrite = "我在星河桂林字牌玩{0}，房号：{1}，速度来加入！";
                            var text = string.Format(copyWrite, r.Title, r.Id);
                            PlatformManager.Current.Share(
                                string.Format("桂林字牌【房号:{0}】", r.Id),
                                text,
                                string.Format("http://www.game-portal.example/Game_Detail.aspx?Id=4&roomId={0}", r.Id),
                                "https://image.game-portal.example/icon/game_icon_128.png");
                        })
                        {
                            CloseBoxOnClick = false,
                        });

                        return;
                    }

                    // On a normal success only the loading text changes here.
                    loading.Text = "创建成功，正在进入游戏......";
                });
            });
        }

        /// <summary>
        /// 在玩法类型被点击后发生。
        /// </summary>
        /// <param name="id"></param>
        public void OnClickPlayType(int id)
        {
            // The id indexes HighLightViews, MainViews and the GameType enum together, so all
            // three must share one order. Only the matching highlight is shown, and the main
            // group's children are replaced by a fresh copy of MainViews[id].
            GameManager.PlayButtonSFX();
            for (var i = 0; i < HighLightViews.Count(); i++)
            {
                ShowOrHideView(HighLightViews[i], id == i);
            }

            MainGroup.ClearChild();
            Instantiate(MainViews[id], MainGroup.transform).SetActive(true);

            var type = (GameType)id;
            // Switching game type resets all house rules to defaults: Default uses 10 minimum points
            // and the punish self-draw rule, other types use 15 and double.
            mConfig = new GameTableConfig
            {
                MinPoints = type == GameType.Default ? 10 : 15,
                PointToScore = 5,
                WinBySelfType = type == GameType.Default ? GameTableConfig.GameWinBySelfType.AddOneScore : GameTableConfig.GameWinBySelfType.DoubleScore,
                DoubleWinner = false,
                WinBySelfOnly = false,
                Marks = new bool[] { true, false, true },
                FourMark = true,
                IsP2p = false,
                SpecialHu = true,
            };

            mConfig.GameType = type;
        }

        /// <summary>
        /// 显示或隐藏视图。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="active"></param>
        public void ShowOrHideView(GameObject obj, bool active)
        {
            // SetActive is skipped only when the view is already active and should stay active.
            if (obj.activeSelf && active)
            {
                return;
            }

            obj.SetActive(active);
        }
    }
}
