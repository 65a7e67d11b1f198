/*
 * Drives the hall scene after login: Start sets the version label, starts the scrolling notice,
 * subscribes to AppContext.CurrentPlayerChanged and opens the notice window when settings ask for
 * it. Each button handler plays the button sound first, then opens a window by name; the arena
 * button hands over to ArenaManager.Open and the quit button shows a message box instead. The
 * player-change subscription made in Start is removed in OnDestroy, and its handler moves the view
 * refresh onto the main thread.
 */
using SoldaRex;
using SoldaRex.Models;
using SoldaRex.NetworkClient;
using SoldaRex.UI;
using WelvaBex.UI.Window;
using SoldaRex.Voice;
using Newtonsoft.Json;
using DG.Tweening;
using WelvaBex.Arena;
using WelvaBex.Scene.GameTable;
using WelvaBex.Scene.Login;
using WelvaBex.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.Scene.Hall
{
    public class HallController : SceneBaseController
    {
        public PlayerInfoView PlayerInfoView;
        public PlayerMoneyView PlayerMoneyView;

        public Text VersionView;

        public Text NoticeText;

        protected override void Start()
        {
            base.Start();
            VersionView.text = "v2.0.9";
            PlayNoticeAnimation();

            AppContext.CurrentPlayerChanged += OnCurrentPlayInfoChanged;
            GameManager.AnalyzeAgentId();

            // Settings are read under the Game.Settings key; when they are missing, no notice
            // window opens.
            var settings = AppContext.GetValue<GameSettings>("Game.Settings", null);
            if (settings != null && settings.IsShowNews)
            {
                OnNoticeClick();
            }
        }

        /// <summary>
        /// Scrolls the notice text left at 100 units per second. endX adds half the text's
        /// preferred width, the parent's width and a 150 margin, and the duration is endX divided
        /// by 100. Example: text 800 wide in a parent 1000 wide gives endX 1550 and a 15.5 second
        /// pass to x = -1550.
        /// </summary>
        private void PlayNoticeAnimation()
        {
            float step = 12;
            float distance = 100;
            var settings = AppContext.GetValue<GameSettings>("Game.Settings", null);
            // Falls back to the built-in anti-gambling notice when settings are missing or their
            // notice is blank.
            NoticeText.text = settings != null && !settings.Notice.IsNullOrBlank() ? settings.Notice : "本游戏平台仅提供休闲娱乐，严禁任何形式的赌博行为！";
            float endX = NoticeText.preferredWidth / 2 + NoticeText.gameObject.transform.parent.GetComponent<RectTransform>().sizeDelta.x + 150;
            step = endX / distance;

            // Linear easing keeps the speed constant; int.MaxValue loops repeat it indefinitely,
            // and under DOTween's default loop type each loop restarts from the starting position.
            NoticeText.transform.DOLocalMoveX(-endX, step).SetEase(Ease.Linear).SetLoops(int.MaxValue);
        }

        private void OnCurrentPlayInfoChanged(SoldaRex.Models.PlayerInfo obj)
        {
            // Unity UI has to be updated on the main thread, so the refresh is queued there.
            InvokeOnMainThread(() =>
            {
                PlayerInfoView.UpdateView();
                PlayerMoneyView.UpdateView();
            });
        }

        public void OnHelpClick()
        {
            GameManager.PlayButtonSFX();
            // The yyyyMMdd stamp in the query changes the request address once per day.
            var win = UIWindowController.CreateWindow("HelpWindow", "https://content.example/help/help.txt?t=" + DateTime.Now.ToString("yyyyMMdd")).GetComponent<HelpWindow>();
            win.SetTitleImage(Resources.Load<Sprite>("Images/hall_bangzu"));
        }

        public void OnSettingsClick()
        {
            GameManager.PlayButtonSFX();

            UIWindowController.CreateWindow("SettingsWindow");
        }

        public void OnQuitClick()
        {
            GameManager.PlayButtonSFX();
            // The box offers two ways out: quit the application, or log out through LoginBusiness.
            var box = UIMessageBox.ShowMessageBox("提示", "确定要退出游戏吗？");
            box.AddButton(new MessageBoxButtonData("退出游戏", data =>
                {
                    Application.Quit();
                }) { ButtonType = ButtonType.Yellow });
            box.AddButton(new MessageBoxButtonData("退出登陆", data =>
                {
                    LoginBusiness.Logout();
                }));
        }

        public void OnOnlineAwardClick()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.CreateWindow("OnlineAwardWindow");
        }

        public void OnShareClick()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.CreateWindow("ShareWindow");
        }

        public void OnFriendGameClick()
        {
            GameManager.PlayButtonSFX();

            UIWindowController.CreateWindow("SelectRoomWindow");
        }

        public void OnAreaGameClick()
        {
            GameManager.PlayButtonSFX();

            ArenaManager.Open();
        }

        public void OnMoreGameClick()
        {
            GameManager.PlayButtonSFX();

            UIWindowController.CreateWindow("MoreGameWindow");
        }

        public void OnNoticeClick()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.CreateWindow("NoticeWindow");
        }

        public void OnRankClick()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.CreateWindow("RankWindow");
        }

        public void OnHistoryClick()
        {
            GameManager.PlayButtonSFX();

            UIWindowController.CreateWindow("HistoryWindow");
        }

        public void OnTaskClick()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.CreateWindow("TaskWindow");
            
        }

        public void OnBagClick()
        {
            GameManager.PlayButtonSFX();

            UIWindowController.CreateWindow("BagWindow");
        }

        public void OnQuicStartClick()
        {
            GameManager.PlayButtonSFX();

            // Unlike the other buttons, this one passes UIWindowState.Show explicitly.
            UIWindowController.CreateWindow("SelectFreeMatchingWindow", UIWindowState.Show);
        }

        /// <summary>
        /// Waits the given whole number of seconds as a coroutine, then runs the callback if one
        /// was given.
        /// </summary>
        IEnumerator Waitfor(int seconds, Action callback)
        {
            yield return new WaitForSeconds(seconds);
            if (callback != null) callback();
        }

        protected override void OnDestroy()
        {
            // AppContext's event would otherwise keep this handler and call UpdateView on
            // destroyed views.
            AppContext.CurrentPlayerChanged -= OnCurrentPlayInfoChanged;
            base.OnDestroy();
        }
    }
}
