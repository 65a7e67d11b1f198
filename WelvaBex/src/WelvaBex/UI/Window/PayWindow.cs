/*
 * Lets the player pick a payment channel for a product passed in through SetWindowData. BindData
 * shows the WeChat and Alipay buttons only for channels listed in the comma-separated
 * paymentChannels preference. It runs again after each successful relogin until the window is
 * destroyed. OnPayClick sends money recharges and Longdou purchases to HallBusiness. Both
 * callbacks stamp the chosen channel on the result and hand it to OnResponseCallback. On success
 * that method either opens the returned URL or, when there is no URL, passes the context pairs to
 * the platform payment bridge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using SoldaRex;
using WelvaBex.Scene.Hall;
using SoldaRex.PlatformBridge;


namespace WelvaBex.UI.Window
{
    public sealed class PayWindow : WindowBase
    {
        public GameObject WechatPayView;
        public GameObject AlipayView;

        /// <summary>
        /// Set by SetWindowData. Its Type decides which request is sent, and its Value is an amount
        /// for money or an id for Longdou.
        /// </summary>
        private PayParamInfo mPayParamInfo;

        private void Start()
        {
            this.BindData();
            GameManager.ReLoginSuccess += this.BindData;
        }

        protected override void OnDestroy()
        {
            GameManager.ReLoginSuccess -= this.BindData;
            base.OnDestroy();
        }

        private void BindData()
        {
            // An unset key yields an empty string, so both buttons end up hidden. Empty entries
            // from stray commas are dropped before each name is converted with ToEnum.
            var channels = (PlayerPrefs.GetString("paymentChannels") ?? string.Empty)
                            .Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(x => x.ToEnum<PaymentChannel>());
            this.WechatPayView.SetActive(channels.Any(x => x == PaymentChannel.Wxpay));
            this.AlipayView.SetActive(channels.Any(x => x == PaymentChannel.Alipay));
        }

        public void SetWindowData(UIWindowControllerMessage msg)
        {
            this.mPayParamInfo = msg.Data as PayParamInfo;
            // For a missing or blank value, the error box's only button closes the window.
            if (this.mPayParamInfo == null || this.mPayParamInfo.Value.IsNullOrBlank())
            {
                UIMessageBox.ShowMessageBox("错误", "支付参数错误", 
                    new MessageBoxButtonData("确定", data =>  this.CloseWindow()));
            }
        }

        public void OnPayClick(int channel)
        {
            GameManager.PlayButtonSFX();
            // The int comes from the button's click binding and is cast straight to
            // PaymentChannel, so each button must pass that channel's enum value.
            PaymentChannel value = (PaymentChannel)channel;
            switch (this.mPayParamInfo.Type)
            {
                case ProductType.Money:
                    // Value is parsed with ToInt for money. Longdou passes the raw string as the
                    // product id.
                    this.RechargeMoney(value, this.mPayParamInfo.Value.ToInt());
                    break;
                case ProductType.Longdou:
                    this.BuyLongdou(value, this.mPayParamInfo.Value);
                    break;
                default:
                    UIMessageBox.ShowMessageBox("错误", "支付类型错误");
                    break;
            }
        }

        private void RechargeMoney(PaymentChannel channel, int amount)
        {
            HallBusiness.RechargeMoney(channel, amount, result =>
            {
                result.Channel = channel;
                this.OnResponseCallback(result);
            });
        }

        private void BuyLongdou(PaymentChannel channel, string id)
        {
            HallBusiness.BuyLongdou(channel, id, result =>
            {
                result.Channel = channel;
                this.OnResponseCallback(result);
            });
        }

        private void OnResponseCallback(PayResult result)
        {
            // Blocks the thread that delivered the callback for WINDOW_THREAD_SLEEP_TIME before
            // the UI work is queued on the main thread.
            Thread.Sleep(GameConstants.WINDOW_THREAD_SLEEP_TIME);
            this.InvokeOnMainThread(()=>
            {
                if (!result.IsSuccess)
                {
                    UIMessageBox.ShowMessageBox("错误", result.ErrorMessage);
                    return;
                }
                // A returned URL takes precedence and is opened with Application.OpenURL. Only
                // without a URL do the platform bridge get the channel and the parsed context.
                if (result.Url.IsNullOrBlank())
                {
                    PlatformManager.Current.Pay(result.Channel, this.ParseToDictionary(result.Context));
                    return;
                }
                Application.OpenURL(result.Url);
            });
        }

        private Dictionary<string, string> ParseToDictionary(string[] context)
        {
            var dict = new Dictionary<string, string>();
            if (context.IsNullOrBlank())
                return dict;
            // The array is read as alternating keys and values, for example ["a","1","b","2"]
            // gives a→1 and b→2. A repeated key keeps its first value.
            for (int i = 0; i < context.Length; i += 2)
            {
                if (!dict.ContainsKey(context[i]))
                    dict.Add(context[i], context[i + 1]);
            }
            return dict;
        }
    }
}
