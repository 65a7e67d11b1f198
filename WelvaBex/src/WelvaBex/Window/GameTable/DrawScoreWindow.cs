/*
 * Shows drawn-game scores for the winners who have marks, one player panel at a time, then runs
 * the caller's callback. SetWindowData filters and binds the players. Animation shows each panel,
 * waits two seconds, then moves on. The callback runs only when the last panel's Show completes.
 */
using System.Linq;
using WelvaBex.Scene.GameTable;
using System.Collections;
using System;
using SoldaRex;

namespace WelvaBex.Window.GameTable
{
    /// <summary>
    /// 荒庄后的得分窗口。
    /// </summary>
    public class DrawScoreWindow : UnityEngine.MonoBehaviour
    {
        public UIDrawScorePlayer[] Players;
        FinishPlayer[] datas;
        int CurrentPlayerNum;


        public void SetWindowData(UIWindowControllerMessage msg)
        {
            var info = (FinishInfo)msg.Data;
            this.CurrentPlayerNum = 0;
            // With no info, no players or no winner ids, nothing is bound and the callback runs at
            // once.
            if (info == null || info.Players.Length == 0 || info.WinnerIds.IsNullOrBlank())
            {
                if (msg.CallBack != null)
                    msg.CallBack();
                return;
            }

            // Keeps players with a nonzero id and some marks whose id appears in WinnerIds.
            datas = info.Players
                .Where(x => x.Id != 0 && !x.Marks.IsNullOrBlank() && info.WinnerIds.Any(y => y == x.Id))
                .ToArray();
            for (int i = 0; i < datas.Length; i++)
            {
                // Winners beyond the number of panels are not bound.
                if (i >= Players.Length)
                    break;
                Players[i].Bind(datas[i]);
            }

            // None of the winners has marks: nothing animates and the callback runs at once.
            if (!this.datas.IsNullOrBlank())
                Animation(msg.CallBack);
            else if (msg.CallBack != null)
                msg.CallBack();
        }


        private void Animation(Action callback)
        {
            // Recursion ends at the last winner. With three winners, panels 0 and 1 each show and
            // are followed by a 2-second wait, and panel 2 receives the callback directly.
            if (CurrentPlayerNum >= this.datas.Length - 1)
            {
                Players[CurrentPlayerNum].Show(callback);
                return;
            }
            Players[CurrentPlayerNum].Show(() =>
            {
                this.CurrentPlayerNum++;
                StartCoroutine(Wait(2, () =>
                {
                    Animation(callback);
                }));
            });
        }
        IEnumerator Wait(float waitTime, Action callback)
        {
            yield return new UnityEngine.WaitForSeconds(waitTime);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
