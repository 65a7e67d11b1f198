/*
 * Animates one seat's cards with DOTween: the banker card reveal, a card entering from the draw or
 * play spot, the card being sent back, and a meld shrinking into the fixed area. After an
 * animation, cards are handed to FixedPokerController where needed. The caller's callback then
 * runs after a fixed pause through Wait, so callers chain steps through callbacks. Start caches
 * the draw and play reset positions, so the animations rely on Start having run.
 */
using WelvaBex.UI.Pokers;
using System;
using System.Collections;
using UnityEngine;
using WelvaBex.Scene.GameTable;
using DG.Tweening;

namespace WelvaBex.UIs.Game
{
    public class PlayPokerController : MonoBehaviour
    {
        /// <summary>
        /// Tween lengths in seconds. The Wait constants below add a pause after each tween before
        /// the callback, so a play step takes about 0.9 s.
        /// </summary>
        private const float DurationOfPlayAnimation = 0.3f;
        private const float DurationOfResetPokerAnimation = 0.3f;
        private const float DurationOfActionPlayAnimation = 0.3f;

        private const float DurationOfPlayWait = 0.6f;
        private const float DurationOfResetPokerWait = 0.6f;
        private const float DurationOfActionPlayWait = 0.6f;

        public PokerView PlayPokerView;
        public PokerView BankerPokerView;
        public Transform PlayTraget;
        public Transform DrawTraget;
        public Transform ActionResetTraget;
        public Transform PlayResetTraget;

        /// <summary>
        /// World positions captured once in Start from DrawTraget and PlayResetTraget; later moves
        /// of those transforms are not followed.
        /// </summary>
        private Vector2 DrawReset;
        private Vector2 PlayReset;
        public FixedPokerController FixedController;
        void Start()
        {
            PlayReset = new Vector2(PlayResetTraget.position.x, PlayResetTraget.position.y);
            DrawReset = new Vector2(DrawTraget.position.x, DrawTraget.position.y);
        }

        public void Clear()
        {
            FixedController.Clear();
        }

        #region 展示庄家牌
        /// <summary>
        /// Sequence: put the card at the draw spot, move it to PlayTraget in 0.3 s, hold 1.5 s,
        /// move it to the play reset spot in 0.3 s, hide it, then wait 0.2 s and call back. That is
        /// about 2.3 s in total.
        /// </summary>
        internal void ShowBanker(Poker bankerPoker, Action callback)
        {
            BankerPokerView.Value = bankerPoker;
            BankerPokerView.gameObject.transform.position = new Vector2(DrawReset.x, DrawReset.y);

            BankerPokerView.gameObject.SetActive(true);
            var tween = BankerPokerView.gameObject.transform.DOMove(PlayTraget.transform.position, DurationOfPlayAnimation);

            tween.Play().OnComplete(
                () =>
                {
                    StartCoroutine(Wait(1.5f, () =>
                    {
                        var tween2 = BankerPokerView.gameObject.transform.DOMove(PlayReset, DurationOfPlayAnimation);
                        tween2.Play().OnComplete(()=> {
                            BankerPokerView.gameObject.SetActive(false);
                            StartCoroutine(Wait(0.2f, callback));
                        });
                    }));
                }
            );
        }
        #endregion

        /// <summary>
        /// The card stays hidden until Play shows and animates it.
        /// </summary>
        public void Bind(Poker data)
        {
            PlayPokerView.Value = data;
            PlayPokerView.gameObject.SetActive(false);
        }

        #region 牌的动画
        /// <summary>
        /// The card starts at zero scale and grows to 1 while moving to PlayTraget. It starts from
        /// the draw spot when isDraw is true, otherwise from the play reset spot. Scale is set to 1
        /// again on completion, and the callback follows 0.6 s later.
        /// </summary>
        public void Play(bool isDraw, Action callback)
        {
            PlayPokerView.gameObject.SetActive(true);
            PlayPokerView.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
            PlayPokerView.gameObject.transform.DOScale(1f, DurationOfPlayAnimation).SetEase(Ease.OutQuad);
            PlayPokerView.gameObject.transform.position = isDraw ? new Vector2(DrawReset.x, DrawReset.y) : new Vector2(PlayReset.x, PlayReset.y);
            var tween = PlayPokerView.gameObject.transform.DOMove(PlayTraget.transform.position, DurationOfPlayAnimation).SetEase(Ease.OutQuad);
            tween.Play().OnComplete(
                () =>
                {
                    PlayPokerView.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    StartCoroutine(Wait(DurationOfPlayWait, callback));
                }
            );
        }

        /// <summary>
        /// Shrinks the shown card while moving it back to the play reset spot, then hides it and
        /// restores its scale for the next Play. sendPokers replaces the played rows and sendPoker
        /// appends one card; when both are given, the rows are replaced first and the single card
        /// follows.
        /// </summary>
        public void ResetPoker(Poker[] sendPokers, Action callback, PokerView sendPoker = null)
        {
            PlayPokerView.gameObject.transform.DOScale(0f, DurationOfResetPokerAnimation).SetEase(Ease.OutQuad);
            var tween = PlayPokerView.gameObject.transform.DOMove(PlayReset, DurationOfResetPokerAnimation);
            tween.Play().OnComplete(
                () =>
                {
                    PlayPokerView.gameObject.SetActive(false);
                    if (sendPokers != null)
                    {
                        FixedController.AddFixedOfPlay(sendPokers);
                    }
                    if (sendPoker != null)
                    {
                        FixedController.AddFixedOfPlay(sendPoker.Value);
                    }
                    
                    PlayPokerView.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    StartCoroutine(Wait(DurationOfResetPokerWait, callback));
                }
            );
        }

        /// <summary>
        /// Same return animation as ResetPoker but adds nothing to the played rows, and calls back
        /// after a shorter 0.2 s wait.
        /// </summary>
        public void ResetKingPoker(Action callback)
        {
            PlayPokerView.gameObject.transform.DOScale(0f, DurationOfResetPokerAnimation).SetEase(Ease.OutQuad);
            var tween = PlayPokerView.gameObject.transform.DOMove(PlayReset, DurationOfResetPokerAnimation);
            tween.Play().OnComplete(
                () =>
                {
                    PlayPokerView.gameObject.SetActive(false);
                    PlayPokerView.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    StartCoroutine(Wait(0.2f, callback));
                }
            );
        }

        /// <summary>
        /// Without a view, the meld is added at once. With a view, it shrinks toward
        /// ActionResetTraget, then its scale is restored, the meld is added and the view is hidden.
        /// Both paths call back 0.6 s after the meld is added.
        /// </summary>
        public void ActionPlay(FixedPoker fixedPoker, PokerView pokerView, Action callback)
        {
            if (pokerView == null)
            {
                FixedController.AddFixedOfAction(fixedPoker);

                StartCoroutine(Wait(DurationOfActionPlayWait, callback));
            }
            else
            {
                pokerView.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                pokerView.gameObject.transform.DOScale(0f, DurationOfActionPlayAnimation).SetEase(Ease.OutQuad);
                var tween = pokerView.gameObject.transform.DOMove(ActionResetTraget.transform.position, DurationOfActionPlayAnimation);
                tween.Play().OnComplete(
                    () =>
                    {
                        pokerView.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        FixedController.AddFixedOfAction(fixedPoker);

                        pokerView.gameObject.SetActive(false);
                        StartCoroutine(Wait(DurationOfActionPlayWait, callback));

                    }
                );
            }
        }

        /// <summary>
        /// A null callback just ends the wait without effect.
        /// </summary>
        private IEnumerator Wait(float waitTime, Action callback)
        {
            yield return new WaitForSeconds(waitTime);
            if (callback != null)
            {
                callback();
            }
        }
        #endregion
    }
}
