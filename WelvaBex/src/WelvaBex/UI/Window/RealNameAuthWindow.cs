/*
 * Form that submits the player's name and ID number for real-name verification. OnClick trims both
 * inputs and stops at the first failed check with a toast, checking for an empty name, then an
 * empty ID, then an ID that IsIDNumber rejects. Otherwise it shows a loading window and calls
 * HallBusiness.RealNameAuth. On the main thread it closes the loading window, then shows the error
 * or, on success, closes this window.
 */
using UnityEngine;
using UnityEngine.UI;

using SoldaRex;

namespace WelvaBex.UI.Window
{
    public sealed class RealNameAuthWindow : WindowBase
    {
        public InputField NameInputView;
        public InputField IdCodeInputView;

        public void OnClick()
        {
            GameManager.PlayButtonSFX();

            var name = NameInputView.text.Trim();
            var idCode = IdCodeInputView.text.Trim();
            if (name.IsNullOrBlank())
            {
                UIGameToastController.AddToast(new GameToastData("请输入您的姓名"));
                return;
            }
            if (idCode.IsNullOrBlank())
            {
                UIGameToastController.AddToast(new GameToastData("请输入您的身份证号"));
                return;
            }
            if (!idCode.IsIDNumber())
            {
                UIGameToastController.AddToast(new GameToastData("您输入的身份证号不正确"));
                return;
            }
            var loading = LoadingWindow.Show("请稍后......");
            WelvaBex.Scene.Hall.HallBusiness.RealNameAuth(name, idCode, response =>
            {
                this.InvokeOnMainThread(()=>
                {
                    loading.CloseWindow();
                    if (!response.IsSuccess)
                    {
                        UIMessageBox.ShowMessageBox("错误", response.ErrorMessage);
                        return;
                    }
                    CloseWindow();
                });
            });
        }
    }
}
