/*
 * Lets the player choose how many room cards to buy and buys them. The unit price comes from
 * GameSettings in AppContext, and MoneyView shows price times count. The view is rebound after
 * every successful relogin. Buying waits one second behind a loading window and then calls
 * HallBusiness.BuyCard with the current count.
 */
using System;
using System.Collections;
using SoldaRex;
using WelvaBex.Scene.Hall;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    public sealed class BuyCardWindow : WindowBase
    {

        public InputField InputView;
        public Text TipsView;
        public ImageNum MoneyView;

        private int mCardPrice;
        /// <summary>
        /// Card count to buy; the buttons keep it at 1 or more.
        /// </summary>
        private int mNum = 1;

        private void Start()
        {
            BindView();
            // The handler is removed again in OnDestroy, so the static event keeps no destroyed
            // window.
            GameManager.ReLoginSuccess += BindView;
        }

        protected override void OnDestroy()
        {
            GameManager.ReLoginSuccess -= BindView;
            base.OnDestroy();
        }

        private void BindView()
        {
            var settings = AppContext.GetValue<GameSettings>("Game.Settings");
            // Without cached settings the price stays unset, and the player can only close the
            // window.
            if (settings == null)
            {
                UIMessageBox.ShowMessageBox("错误", "参数错误", new MessageBoxButtonData("确定", data => CloseWindow()));
                Debug.LogError("BuyCardWindow 参数错误，缓存信息不存在");
                return;
            }
            mCardPrice = settings.CardPrice;
            TipsView.text = string.Format("1张房卡={0}龙币", mCardPrice);
            InputView.text = mNum.ToString();
            OnNumChanged();
        }

        public void OnNumChanged()
        {
            // Reads mNum, not the field text. Example: a price of 10 with mNum 3 shows 30.
            MoneyView.CurrentNum = mCardPrice * mNum;
        }

        public void SetWindowData(UIWindowControllerMessage msg)
        {
            if (msg == null || msg.Data == null)
            {
                return;
            }
            // The field is updated from the converted count; the total is refreshed only when
            // OnNumChanged is called.
            mNum = DataConverter.ToInt(msg.Data);
            InputView.text = mNum.ToString();
        }

        public void OnUpNumClick()
        {
            GameManager.PlayButtonSFX();
            mNum++;
            InputView.text = mNum.ToString();
        }

        public void OnDownNumClick()
        {
            GameManager.PlayButtonSFX();
            // The down button stops at 1, so the count never drops to zero through it.
            if (mNum < 2)
            {
                return;
            }
            mNum--;
            InputView.text = mNum.ToString();
        }

        public void OnBuyClick()
        {
            GameManager.PlayButtonSFX();
            var loading = LoadingWindow.Show("请稍后......");
            StartCoroutine(DoBuyCard(loading));
        }

        private IEnumerator DoBuyCard(LoadingWindow loading)
        {
            yield return new WaitForSeconds(1f);
            HallBusiness.BuyCard(mNum, r =>
            {
                InvokeOnMainThread(() =>
                {
                    loading.CloseWindow();
                    if (!r.IsSuccess)
                    {
                        // Retry calls OnBuyClick again, which opens a fresh loading window and
                        // waits another second.
                        UIMessageBox.ShowMessageBox("错误", r.ErrorMessage,
                            new MessageBoxButtonData("取消", data => CloseWindow()) { ButtonType = ButtonType.Yellow },
                            new MessageBoxButtonData("重试", data => OnBuyClick()));
                    }
                    else
                    {
                        CloseWindow();
                    }
                });
            });
        }

    }
}
