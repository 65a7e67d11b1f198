/*
 * Drives the in-game title bar: room id and round, table title, agent avatar, clock, network icon,
 * and a collapsible top menu with dissolve, leave and settings actions. Each frame Update
 * refreshes the clock text when the minute changes and, whenever the five-second TimeLocker
 * expires, reads the network type again. Bind stores CurrentTable, which OnClickDissolve reads, so
 * Bind must run before that button is used. Menu actions open confirmation boxes; confirming sends
 * a dissolve action, or loads the hall scene and sends a leave request.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SoldaRex;
using SoldaRex.GameTable;
using SoldaRex.PlatformBridge;
using SoldaRex.UI;
using WelvaBex.Scene.GameTable;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UIs.Game
{
    public class TitleController : MonoBehaviourBase
    {
        public GameTableTypeContorller CurrentTableTypeContorller;
        public GameObject RoomIdImage;
        public Text RoomId;
        public Text Round;
        public Text GameInfo;

        public GameObject Net_Wifi;
        public GameObject Net_4G;
        public GameObject Net_3G;
        public GameObject Net_2G;
        public GameObject Net_Unknown;
        public GameObject AgentLayout;

        public Image AgentAvatar;
        public Text Time;

        public Text VersionText;
        public RectTransform TopMenuRect;
        public GameObject DissolveMenu;

        /// <summary>
        /// Constructed with five seconds; Update resets it on expiry and refreshes the network
        /// icon.
        /// </summary>
        private TimeLocker _lock = new TimeLocker(TimeSpan.FromSeconds(5));

        private GameTable CurrentTable;

        /// <summary>
        /// Keeps a second open or close tween from starting while one is still running.
        /// </summary>
        private bool _menuIsTweening;

        // Use this for initialization
        private void Start()
        {
            OnNetChanged();
        }

        // Update is called once per frame
        private void Update()
        {
            // The time is formatted every frame, but the text is written only when the minute
            // changes.
            var time = DateTime.Now.ToString("HH:mm");
            if (time != Time.text)
            {
                Time.text = time;
            }
            if (_lock.IsExpired)
            {
                _lock.Reset();
                OnNetChanged();
            }
        }

        public void Bind(GameTable data)
        {
            // Room tables show the id and a round counter, e.g. Step 3 with MaxStep 8 gives "第 3/8
            // 局"; other tables show the name or a fixed label and clear the round.
            RoomIdImage.SetActive(data.Type == GameTableType.Room);
            if (data.Type == GameTableType.Room)
            {
                RoomId.text = data.Id;
                Round.text = "第 " + data.Step + "/" + data.MaxStep + " 局";
            }
            else
            {
                RoomId.text = data.Name ?? "星河-桂林字牌";
                Round.text = null;
            }
            VersionText.text = "星河-桂林字牌 v2.0.9";
            GameInfo.text = data.Title;
            // The avatar row is activated only when an avatar string is present.
            if (!string.IsNullOrEmpty(data.AgentAvatar))
            {
                ImageLoader.Load(AgentAvatar, data.AgentAvatar);
                AgentLayout.SetActive(true);
            }

            CurrentTable = data;
            // Dissolving applies only to room tables, so the menu entry is hidden for the others.
            if (CurrentTable.Type != GameTableType.Room)
            {
                DissolveMenu.SetActive(false);
            }
        }

        public void OnClickTopMenu()
        {
            GameManager.PlayButtonSFX();
            if (_menuIsTweening)
                return;
            _menuIsTweening = true;
            // A height at or below zero means the menu is collapsed, so it is expanded to 400 over
            // 0.2 s; collapsing tweens to -20 and deactivates the parent only when the tween
            // completes.
            if (TopMenuRect.sizeDelta.y <= 0f)
            {
                TopMenuRect.parent.gameObject.SetActive(true);
                DOTween.To(() => TopMenuRect.sizeDelta, (x) => TopMenuRect.sizeDelta = x, new Vector2(TopMenuRect.sizeDelta.x, 400f), 0.2f).OnComplete(() =>
                {
                    _menuIsTweening = false;
                });
            }
            else
            {
                DOTween.To(() => TopMenuRect.sizeDelta, (x) => TopMenuRect.sizeDelta = x, new Vector2(TopMenuRect.sizeDelta.x, -20f), 0.2f).OnComplete(() =>
                {
                    TopMenuRect.parent.gameObject.SetActive(false);
                    _menuIsTweening = false;
                });
            }
        }

        public void OnClickDissolve()
        {
            GameManager.PlayButtonSFX();
            // Also guarded here, because the dialog must not open for non-room tables.
            if (CurrentTable.Type != GameTableType.Room) return;
            UIMessageBox.ShowMessageBox("解散房间", "是否解散房间", new[]
            {
                new MessageBoxButtonData("取消", 0),
                new MessageBoxButtonData("确定", (data) =>
                {
                    // On confirmation, sends the dissolve action with value 1 through the bound
                    // table.
                    CurrentTable.SendAction("Table.Action.Dissolve", new Dictionary<string, object> { { "value", 1 } }, null);
                }, 0) { ButtonType = ButtonType.Yellow }
            });
        }

        public void OnClickLeaveGame()
        {
            GameManager.PlayButtonSFX();
            // Vod tables go through the exit dialog instead of the leave dialog.
            if (CurrentTableTypeContorller.CurrentTableType == GameTableType.Vod)
            {
                this.OnClickExitCamera();
                return;
            }
            UIMessageBox.ShowMessageBox("暂离房间", "是否暂离房间", new[]
            {
                new MessageBoxButtonData("取消", 0),
                new MessageBoxButtonData("确定", (d) =>
                {
                    // The scene load starts before the leave request is sent; the response
                    // callback posts an empty action to the main thread.
                    AppContext.LoadScene(
                        "HallScene",
                        "LoadingScene");

                    var request = new SoldaRex.Request("hall.gameHandler.leaveGame");
                    request.Execute<SoldaRex.Response>(info =>
                    {
                        InvokeOnMainThread(() =>
                        {
                        });
                    });
                }, 0) { ButtonType = ButtonType.Yellow }
            });
        }

        public void OnClickExitCamera()
        {
            GameManager.PlayButtonSFX();
            UIMessageBox.ShowMessageBox("退出录像", "是否退出录像", new[]
            {
                            new MessageBoxButtonData("取消", 0),
                            new MessageBoxButtonData("确定", (data) =>
                            {
                                AppContext.LoadScene(
                                    "HallScene",
                                    "LoadingScene");
                            }, 0) { ButtonType = ButtonType.Yellow }
                        });
        }

        public void OnClickSetUp()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.CreateWindow("SettingsWindow");
        }

        /// <summary>
        /// All five icons are hidden first, then the one matching the current type is shown; any
        /// other type leaves all of them hidden.
        /// </summary>
        void OnNetChanged()
        {
            Net_Wifi.SetActive(false);
            Net_4G.SetActive(false);
            Net_3G.SetActive(false);
            Net_2G.SetActive(false);
            Net_Unknown.SetActive(false);

            switch (PlatformManager.Current.GetNetworkType())
            {
                case NetworkType.Wifi:
                    Net_Wifi.SetActive(true);
                    break;
                case NetworkType.G4:
                    Net_4G.SetActive(true);
                    break;
                case NetworkType.G3:
                    Net_3G.SetActive(true);
                    break;
                case NetworkType.G2:
                    Net_2G.SetActive(true);
                    break;
                case NetworkType.Unknown:
                    Net_Unknown.SetActive(true);
                    break;
            }
        }
    }
}
