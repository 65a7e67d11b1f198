/*
 * Holds the payment parameters passed to the pay window, plus one persistent MonoBehaviour whose
 * public string-taking methods are the entry points for platform results. WeChat auth, WeChat pay
 * and Alipay results are logged and then forwarded unparsed to their events, so subscribers must
 * parse the code themselves. A location JSON updates the signed-in player's location, and a text
 * becomes a toast. Initialize must run before Current is used, and OnApplicationQuit clears it.
 */
using System;
using SoldaRex;
using SoldaRex.Models;
using WelvaBex.Scene.Hall;
using UnityEngine;

namespace WelvaBex
{
    /// <summary>
    /// GameManager.Payment fills Type and Value and passes this object as the data when it creates
    /// the pay window.
    /// </summary>
    public sealed class PayParamInfo
    {
        public PayParamInfo()
        {

        }

        public ProductType Type { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// 平台的消息处理
    /// </summary>
    public class PlatformBridgeMessageHandler : MonoBehaviour
    {
        static GameObject mTarget;
        public static PlatformBridgeMessageHandler Current;

        /// <summary>
        /// Creates the receiver at most once; later calls do nothing while Current is set.
        /// </summary>
        public static void Initialize()
        {
            if (Current == null)
            {
                mTarget = new UnityEngine.GameObject("MessageHandler");
                Current = mTarget.AddComponent<PlatformBridgeMessageHandler>();
                // Keeps the receiver and its event subscribers alive across scene loads.
                UnityEngine.Object.DontDestroyOnLoad(mTarget);
            }
        }

        /// <summary>
        /// 微信授权返回
        /// </summary>
        public event Action<string> WeixinAuthCallback;
        public void OnWeixinAuthCallback(string wxValue)
        {
            Debug.Log("微信授权回调：" + wxValue);
            // The null check skips raising an event that has no subscribers.
            if (WeixinAuthCallback != null)
                WeixinAuthCallback(wxValue);
        }

        /// <summary>
        /// 微信支付返回
        /// </summary>
        public event Action<string> WeixinPayCallback;
        /// <summary>
        /// 微信支付回调，code==0 成功
        /// </summary>
        public void OnWeixinPayCallback(string code)
        {
            Debug.Log("微信支付回调：" + code);
            if (WeixinPayCallback != null)
                WeixinPayCallback(code);
        }

        /// <summary>
        /// 支付宝支付返回
        /// </summary>
        public event Action<string> AlipayCallback;
        /// <summary>
        /// 支付宝支付回调
        /// </summary>
        public void OnAlipayCallback(string code)
        {
            Debug.Log("支付宝支付回调：" + code);
            if (AlipayCallback != null)
                AlipayCallback(code);
        }

        /// <summary>
        /// 定位信息改变通知
        /// </summary>
        public void OnLocationChanged(string json)
        {
            // Returns early when the JSON is blank or no player is signed in.
            if (json.IsNullOrBlank() || AppContext.CurrentPlayer == null)
                return;
            var loc = json.FromJson<LocationInfo>();
            if (loc == null)
                return;
            // The parsed latitude, longitude and address are forwarded unchanged.
            HallBusiness.UpdateLocation(loc.Lat, loc.Lng, loc.Address, null);
        }

        /// <summary>
        /// 显示提示文本
        /// </summary>
        public void ShowToast(string text)
        {
            // The single-argument constructor gives the default target -1, which is the front-most
            // window, and a 2-second lifetime.
            UIGameToastController.AddToast(new GameToastData(text));
        }

        void OnApplicationQuit()
        {
            // Once Current is null again, a later Initialize call creates a fresh receiver.
            UnityEngine.Object.Destroy(mTarget);
            UnityEngine.Object.Destroy(Current);
            mTarget = null;
            Current = null;
        }
    }
}
