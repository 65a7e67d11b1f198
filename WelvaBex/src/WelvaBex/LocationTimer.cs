/*
 * Unity component that, once awake, asks the platform to start location every five minutes while a
 * current player exists. Each coroutine pass waits on one reused 300-second WaitForSeconds, then
 * starts the next pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SoldaRex;
using SoldaRex.PlatformBridge;
using UnityEngine;

namespace WelvaBex
{
    /// <summary>
    /// 定位计时器，定位是一种无限期的浪费电的行为，所以此计时器用来控制定位的行为，以5分钟为单位来定位一次
    /// 客户端并不需要绝对的真实定位，所以这样设计也算合理
    /// </summary>
    public sealed class LocationTimer : MonoBehaviour
    {
        WaitForSeconds mWaitForSeconds;

        private void Awake()
        {
            mWaitForSeconds = new WaitForSeconds(5 * 60);
            StartCoroutine(GetLocation());
        }

        private IEnumerator GetLocation()
        {
            if (AppContext.CurrentPlayer != null)
                PlatformManager.Current.StartLocation();
            yield return mWaitForSeconds;
            StartCoroutine(GetLocation());
        }
    }
}
