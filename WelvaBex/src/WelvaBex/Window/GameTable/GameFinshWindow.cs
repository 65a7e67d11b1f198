/*
 * A final-results window. SetWindowData adds a result row for each player with a nonzero id and
 * restarts a 60-second countdown. When the countdown reaches zero, or when quit is tapped, it
 * sends a leave-game request and loads the hall through the loading scene.
 */
using SoldaRex;
using WelvaBex.Scene.GameTable;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.Window.GameTable
{
    /// <summary>
    /// 游戏结束显示的窗口
    /// </summary>
    public class GameFinshWindow : MonoBehaviour
    {
        /// <summary>
        /// 玩家容器
        /// </summary>
        public GameObject PlayerGroup;

        /// <summary>
        /// 返回大厅时间文本
        /// </summary>
        public Text GoBackHallText;

        FinishInfo datas;

        bool IsOver = false;

        /// <summary>
        /// Seconds left. Update subtracts frame time and truncates for display, so 59.7 shows
        /// "(59)".
        /// </summary>
        float mTime = 60;

        void Update()
        {
            if (this.mTime > 0)
            {
                this.mTime -= Time.deltaTime;
                this.GoBackHallText.text = "(" + (int)this.mTime + ")";
                return;
            }
            // IsOver makes the timeout quit happen once, even though Update keeps running.
            if (!this.IsOver)
            {
                TimeOver();
            }
        }
        private void TimeOver()
        {
            this.IsOver = true;
            OnClickQuit();
        }
        public void SetWindowData(UIWindowControllerMessage msg)
        {
            this.mTime = 60;
            datas = (FinishInfo)msg.Data;

            foreach (var item in datas.Players)
            {
                if (item.Id == 0)
                    continue;
                var finishPlayer = UIGameFinshPlayer.Create(PlayerGroup);
                finishPlayer.Bind(item);
            }
        }
        public void OnClickQuit()
        {
            // The timeout path sets IsOver first, so only a tap plays the button sound.
            if (!this.IsOver)
            {
                GameManager.PlayButtonSFX();
            }
            new Request("hall.gameHandler.leaveGame").Execute<Response>(null);
            AppContext.LoadScene("HallScene", "LoadingScene");
        }

        IEnumerator Wait(float waitTime, Action callback)
        {
            yield return new WaitForSeconds(waitTime);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
