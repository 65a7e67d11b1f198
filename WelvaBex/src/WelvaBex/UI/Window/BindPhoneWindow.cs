/*
 * Binds a phone number with an SMS verification code. Sending a code checks the number, disables
 * the send button and starts a countdown coroutine; a failed send stops the countdown and restores
 * the button at once. The countdown handle and remaining seconds are kept in fields, so closing
 * and reopening the window resumes the countdown instead of restarting it. Binding checks the
 * number and code, calls the server behind a loading window, and closes the window after success.
 */
using System.Collections;
using SoldaRex;
using WelvaBex.Scene.Hall;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    public sealed class BindPhoneWindow : WindowBase
    {
        /// <summary>
        /// Length of the resend countdown in seconds.
        /// </summary>
        private const int MAX_SECONDS = 60;

        public InputField PhoneInputView;
        public InputField VerifyCodeInputView;

        public Button BtnVerify;
        public Image BtnVerifyImage;
        public Text BtnVerifyText;
        public Gradient BtnGradient;
        public Outline BtnOutline;
        public Sprite BtnNormalSprite;
        public Sprite BtnDisableSprite;

        /// <summary>
        /// A single one-second wait object, reused on every countdown step.
        /// </summary>
        private WaitForSeconds mWaitForCountDown;
        /// <summary>
        /// Seconds still to show; it persists while the window is disabled.
        /// </summary>
        private int mCountDown;
        /// <summary>
        /// Non-null while a countdown is running or was stopped by disabling the window.
        /// </summary>
        private Coroutine mCountDownCoroutine;

        private void Awake()
        {
            mWaitForCountDown = new WaitForSeconds(1f);
        }

        private void OnEnable()
        {
            PhoneInputView.text = null;
            VerifyCodeInputView.text = null;
            // A countdown that closing the window stopped goes on from where it was.
            if (mCountDownCoroutine != null)
                mCountDownCoroutine = StartCoroutine(CountDown());
        }

        public void OnSendVerifyCodeClick()
        {
            GameManager.PlayButtonSFX();
            string phone = PhoneInputView.text.Trim();
            if (DataValidator.IsNullOrBlank(phone))
            {
                UIGameToastController.AddToast(new GameToastData("请输入手机号"));
                return;
            }
            if (!DataValidator.IsPhoneNumber(phone))
            {
                UIGameToastController.AddToast(new GameToastData("手机号格式不正确"));
                return;
            }

            // The countdown starts before the server answers, so the button is blocked at once.
            mCountDown = MAX_SECONDS;
            mCountDownCoroutine = StartCoroutine(CountDown());
            HallBusiness.SendVerifyCode(phone, r =>
                {
                    InvokeOnMainThread(() =>
                    {
                        if (!r.IsSuccess)
                        {
                            // A failed send cancels the countdown and re-enables the button right
                            // away.
                            StopCoroutine(mCountDownCoroutine);
                            mCountDownCoroutine = null;
                            BtnVerifyText.text = "获取验证码";
                            SetButtonVerifyState(true);
                            UIMessageBox.ShowMessageBox("错误", r.ErrorMessage);
                        }
                        else
                        {
                            UIGameToastController.AddToast(new GameToastData("验证码已发送至您的手机"));
                        }
                    });
                });
        }

        /// <summary>
        /// Shows the value and then decrements it, stopping once it goes below zero. Example: from
        /// 60 the label reads 60 down to 0, which is 61 labels with 60 one-second waits between
        /// them; then the button is restored and the handle cleared.
        /// </summary>
        private IEnumerator CountDown()
        {
            SetButtonVerifyState(false);
            yield return 1;
            while (true)
            {
                BtnVerifyText.text = string.Format("获取验证码({0})", mCountDown--);
                if (mCountDown < 0)
                {
                    break;
                }
                yield return mWaitForCountDown;
            }
            BtnVerifyText.text = "获取验证码";
            SetButtonVerifyState(true);
            mCountDownCoroutine = null;
        }

        /// <summary>
        /// Enabled and disabled states differ in the Button component, gradient, outline and sprite
        /// together.
        /// </summary>
        private void SetButtonVerifyState(bool enable)
        {
            BtnVerify.enabled = enable;
            BtnGradient.enabled = enable;
            BtnOutline.enabled = enable;
            BtnVerifyImage.sprite = enable ? BtnNormalSprite : BtnDisableSprite;
        }

        public void OnClick()
        {
            GameManager.PlayButtonSFX();
            string phone = PhoneInputView.text.Trim();
            string code = VerifyCodeInputView.text.Trim();
            // Same phone checks as sending a code, followed by a check that the code is not blank.
            if (DataValidator.IsNullOrBlank(phone))
            {
                UIGameToastController.AddToast(new GameToastData("请输入手机号"));
                return;
            }
            if (!DataValidator.IsPhoneNumber(phone))
            {
                UIGameToastController.AddToast(new GameToastData("手机号格式不正确"));
                return;
            }
            if (DataValidator.IsNullOrBlank(code))
            {
                UIGameToastController.AddToast(new GameToastData("请输入验证码"));
                return;
            }
            var loading = LoadingWindow.Show("请稍后......");
            HallBusiness.BindPhone(phone, code, r =>
            {
                InvokeOnMainThread(() =>
                {
                    loading.CloseWindow();
                    if (!r.IsSuccess)
                    {
                        UIMessageBox.ShowMessageBox("错误", r.ErrorMessage);
                    }
                    else
                    {
                        // Only a successful bind closes the window, once the message box is
                        // confirmed.
                        UIMessageBox.ShowMessageBox("提示", "绑定手机成功", new MessageBoxButtonData("确定", d => CloseWindow()));
                    }
                });
            });
        }
    }
}
