/*
 * Shows the end-of-hand result: each player's outcome, the leftover cards and an optional award
 * message. It then continues according to the table type. SetWindowData fills everything from a
 * FinishInfo and stores the callback. OnClickGoOn is reached by the button or by the five-second
 * countdown on Common tables; it hides the window and then continues the table, offers a new
 * single-play match, or resets the camera in Match mode.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using WelvaBex.UI.Pokers;

namespace WelvaBex.Window.GameTable
{
    using WelvaBex.Scene.GameTable;
    using WelvaBex.UI.Window;
    using SoldaRex.UI;

    /// <summary>
    /// 游戏结果窗口
    /// </summary>
    public class GameResultWindow : MonoBehaviourBase
    {
        public GameObject DiPaiGroup;
        public GameObject ButtonsGroup;

        public UIGameResultPlayer[] Players;

        public GameResultGoOnEvent GoOnEvent;

        public GameCameraEvent ResetCamera;

        public GameTableTypeContorller CurrentTableTypeContorller;

        private FinishInfo datas;

        private Action CallBack;

        public GameObject NoWin;

        void Start()
        {
            // Arena and Common tables hide the button group.
            if (CurrentTableTypeContorller.CurrentTableType == SoldaRex.GameTableType.Arena || CurrentTableTypeContorller.CurrentTableType == SoldaRex.GameTableType.Common)
            {
                ButtonsGroup.SetActive(false);
            }
        }

        public void SetWindowData(UIWindowControllerMessage msg)
        {
            datas = (FinishInfo)msg.Data;
            CallBack = msg.CallBack;

            // The no-winner marker shows when the winner list is empty; the win or lose sound
            // depends on whether the current player is in that list.
            var isNoWin = SoldaRex.DataValidator.IsNullOrBlank(datas.WinnerIds);
            NoWin.SetActive(isNoWin);
            bool isWin = !SoldaRex.DataValidator.IsNullOrBlank(datas.WinnerIds) && Array.IndexOf(datas.WinnerIds, SoldaRex.AppContext.CurrentPlayer.Id) != -1;
            SoldaRex.AudioManager.PlaySFX(isWin ? "GameWin" : "GameLose");

            var awardText = string.Empty;
            // Walks the view slots, so datas.Players must hold at least as many entries as
            // Players.
            for (int i = 0; i < Players.Length; i ++)
            {
                // A seat counts as a winner only when it has a non-zero id that is in the winner
                // list.
                var isObject = datas.Players[i].Id != 0 &&  !SoldaRex.DataValidator.IsNullOrBlank(datas.WinnerIds) && Array.IndexOf(datas.WinnerIds, datas.Players[i].Id) != -1;
                
                Players[i].Bind(datas.Players[i], isObject, isNoWin, CurrentTableTypeContorller.CurrentIsKing);

                // The award text comes from the current player's entry and stays empty if no entry
                // matches.
                if (SoldaRex.AppContext.CurrentPlayer.Id == datas.Players[i].Id)
                {
                    awardText = datas.Players[i].AwardText;
                }
            }

            bool isWinner = !SoldaRex.DataValidator.IsNullOrBlank(datas.WinnerIds);

            if (datas.LeftPokers != null)
            {
                foreach (int item in datas.LeftPokers)
                {
                    // Leftover cards are shown in small size under DiPaiGroup.
                    var pokerView = PokerView.Create(DiPaiGroup, new Poker(item));
                    pokerView.ViewType = PokerViewType.Small;
                    // When there is a winner, each card takes the Num of any player mark with the
                    // same code; if several marks match, the last one applies.
                    if (isWinner)
                    {
                        foreach (FinishPlayer player in datas.Players)
                        {
                            if (player.Marks != null)
                            {
                                foreach (MarkInfo  mark in player.Marks)
                                {
                                    if (mark.Code == item)
                                    {
                                        pokerView.Xing = mark.Num;
                                    }                                                                       
                                }
                            }
                        }
                    }
                }
            }

            if (!SoldaRex.DataValidator.IsNullOrBlank(awardText))
            {
                UIMessageBox.ShowMessageBox("提示",
                awardText,
                new MessageBoxButtonData("确定", d =>
                   {
                       if (CurrentTableTypeContorller.CurrentTableType == SoldaRex.GameTableType.Common)
                       {
                           StartCoroutine(StartCountDown(5));
                       }
                   })
                {
                    // The box clicks its own button after AutoClick 5; on a Common table that
                    // click starts the countdown.
                    AutoClick = 5
                });
            }
            else if (CurrentTableTypeContorller.CurrentTableType == SoldaRex.GameTableType.Common)
            {
                // Without an award text, a Common table starts the countdown straight away.
                StartCoroutine(StartCountDown(5));
            }

        }

        IEnumerator StartCountDown(float seconds)
        {
            // Waits the given seconds, then continues as if the button had been pressed.
            yield return new WaitForSeconds(seconds);//不用Update计时了
            OnClickGoOn();
        }

        public void OnClickGoOn()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.SetWindowState("GameResultWindow", UIWindowState.Hide);
            // Nothing continues without a stored callback, except the Match camera reset below.
            if (CallBack != null)
            {
                if (CurrentTableTypeContorller.CurrentTableType == SoldaRex.GameTableType.Common)
                {
                    // When the game is Over, GoOnEvent is skipped, but the callback still runs.
                    if (!datas.Over)
                    {
                        GoOnEvent.Invoke(); //如果有长龙  不重置已放下的扑克
                    }
                    CallBack.Invoke();
                }
                else if (CurrentTableTypeContorller.CurrentTableType == SoldaRex.GameTableType.SinglePlay)
                {//单机游戏下一局
                    // Single-play opens the continue window instead of calling the callback.
                    OnClickFreeMatchingGoOn();
                }
            }

            // Match tables reset the camera whether or not a callback was given.
            if (CurrentTableTypeContorller.CurrentTableType == SoldaRex.GameTableType.Match)
            {
                ResetCamera.Invoke();
            }
        }


        public void OnClickFreeMatchingGoOn()
        {
            UIWindowController.CreateWindow("FreeMatchingContinueWindow");
        }

        public void OnBackClick()
        {
            GameManager.PlayButtonSFX();
            if (CurrentTableTypeContorller.CurrentTableType == SoldaRex.GameTableType.SinglePlay)
            {
                // Single-play calls FreeMatchingLeave with an empty handler. The hall scene loads
                // right away, without waiting for the reply.
                WelvaBex.Scene.Hall.HallBusiness.FreeMatchingLeave(info =>
                {

                });
            }
            SoldaRex.AppContext.LoadScene("HallScene", "LoadingScene");
        }
    }
}
