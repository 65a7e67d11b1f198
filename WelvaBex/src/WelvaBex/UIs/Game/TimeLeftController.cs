/*
 * Counts down a turn timer set by Show, redrawing whole seconds each frame. Once the time reaches
 * zero, it shows 0 and shakes the timer's parent. It also vibrates the device for the local player
 * when GameManager allows it.
 */
using System.Collections;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UIs.Game
{
    public class TimeLeftController : MonoBehaviour
    {
        public Text TimeText;
        public bool IsMe;

        private float mTime;
         
        void Start()
        {

        }
    
        void Update()
        {
            if (mTime > 0)
            {
                mTime -= Time.deltaTime;
                // The value is truncated, so 4.7 s left shows as 4.
                TimeText.text = ((int)mTime).ToString();
            }
            else
            {
                // Runs every frame while the value is at or below zero, including before any Show.
                TimeOver();
            }

        }

        private IEnumerator Count()
        {
            while(mTime >= 0)
            {
                TimeText.text = mTime.ToString();
                yield return new WaitForSeconds(1f);
                mTime--;
            }
            TimeOver();
        }

        private void TimeOver()
        {
            TimeText.text = "0";
            // The IsTweening check keeps the shake, and the vibration with it, from restarting
            // while a shake is still running on the parent.
            if (!DG.Tweening.DOTween.IsTweening(TimeText.gameObject.transform.parent.transform))
            {
                TimeText.gameObject.transform.parent.transform.
                    DOPunchPosition(Vector3.left * 5, 0.7f, 10, 1.0f).SetDelay(0.3f);

                if (IsMe && GameManager.EnableVibrate)
                    Handheld.Vibrate();
            }
        }

        public void Show(int time)
        {
            mTime = time;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
