/*
 * A waiting window for a continued quick match. On enable it requests a continued free match for
 * the current table type and offers a return to the hall if the request fails. A self-rescheduling
 * Invoke animates trailing dots, and after a relogin it joins matching again with the same type.
 * Back sends a leave request and loads the hall without waiting for the reply.
 */
using SoldaRex;
using SoldaRex.UI;
using WelvaBex.Scene.GameTable;
using WelvaBex.Scene.Hall;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    public sealed class FreeMatchingContinueWindow : WindowBase
    {
        public Text TitleView;

        /// <summary>
        /// 提示信息。
        /// </summary>
        public string TipText;

        /// <summary>
        /// 文本尾部的点数。
        /// </summary>
        int TipNum = 0;

        public GameTableTypeContorller CurrentTableTypeContorller;

        private void Start()
        {
            // addTipText reschedules itself, so this single call starts a once-a-second loop.
            Invoke("addTipText", 1);
        }

        void addTipText()
        {
            // One dot is added per tick; after four dots the next tick resets the title to TipText
            // and the count to zero.
            if (TipNum >= 4)
            {
                TitleView.text = TipText;
                TipNum = 0;
            }
            else
            {
                TitleView.text += ".";
                TipNum += 1;

            }
            Invoke("addTipText", 1);
        }
        public void OnBackClick()
        {
            GameManager.PlayButtonSFX();

            HallBusiness.FreeMatchingLeave((info) =>
            {

            });
            AppContext.LoadScene("HallScene", "LoadingScene");
        }

        void OnEnable()
        {
            GameManager.ReLoginSuccess += OnReLoginSuccess;

            // CurrentIsKing selects "ShuangWang", otherwise "GuiLin". The request is resent every
            // time the window is enabled.
            HallBusiness.FreeMatchingContinue(CurrentTableTypeContorller.CurrentIsKing ? "ShuangWang" : "GuiLin", 0, (info) =>
            {
                InvokeOnMainThread(() =>
                {
                    if (!info.IsSuccess)
                    {
                        // IsDestroy prevents a box for a window already destroyed when the reply
                        // arrives.
                        if (!IsDestroy)
                            UIMessageBox.ShowMessageBox("继续快速开始错误", info.ErrorMessage, false, null, new MessageBoxButtonData("确定", d =>
                            {
                                AppContext.LoadScene("HallScene");
                            }));
                    }
                });
            });
        }

        void OnDisable()
        {
            GameManager.ReLoginSuccess -= OnReLoginSuccess;
        }

        private void OnReLoginSuccess()
        {
            StartJoin();
        }
        void StartJoin()
        {
            HallBusiness.FreeMatchingJoin(CurrentTableTypeContorller.CurrentIsKing ? "ShuangWang" : "GuiLin", 0, (info) =>
            {
                InvokeOnMainThread(() =>
                {
                    if (!info.IsSuccess)
                    {
                        if (!IsDestroy)
                            UIMessageBox.ShowMessageBox("继续快速开始错误", info.ErrorMessage, false, null, new MessageBoxButtonData("确定", d =>
                            {
                                AppContext.LoadScene("HallScene");
                            }));
                    }
                });
            });
        }
    }
}
