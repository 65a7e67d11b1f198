/*
 * Shows the local date and time in TextView, rewriting it about once a second from a coroutine
 * that Start launches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 时间
/// </summary>
namespace Assets.WelvaBex.Scripts.UIs
{
    public sealed class NowTimeView : MonoBehaviour
    {
        public Text TextView;

        private WaitForSeconds mWaitForSeconds;

        private void Start()
        {
            mWaitForSeconds = new WaitForSeconds(1);
            StartCoroutine(GetNowTime());
        }


        private IEnumerator GetNowTime()
        {
            TextView.text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            yield return mWaitForSeconds;

            // Each tick starts a fresh coroutine and lets this one finish, so a single update
            // chain keeps running.
            StartCoroutine(GetNowTime());
        }
    }
}
