/*
 * Lets the player enter a code, which can be prefilled from window data, and binds it with
 * HallBusiness.BindParentId behind a loading window.
 */
using SoldaRex;
using WelvaBex.Scene.Hall;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    public sealed class BindParentIdWindow : WindowBase
    {
        public InputField CodeInputView;

        private void OnEnable()
        {
            // Every enable empties the field, so an earlier entry is not kept.
            CodeInputView.text = null;
        }

        public void SetWindowData(UIWindowControllerMessage msg)
        {
            if (msg == null || msg.Data == null)
            {
                return;
            }
            // Any non-null data is shown through ToString.
            CodeInputView.text = msg.Data.ToString();
        }

        public void OnClick()
        {
            GameManager.PlayButtonSFX();
            // The code is trimmed before the blank check and the request.
            string code = CodeInputView.text.Trim();
            if (DataValidator.IsNullOrBlank(code))
            {
                UIGameToastController.AddToast(new GameToastData("请输入邀请码"));
                return;
            }
            var loading = LoadingWindow.Show("请稍后......");
            HallBusiness.BindParentId(code, r =>
            {
                InvokeOnMainThread(() =>
                {
                    loading.CloseWindow();
                    // The window closes before either result is shown, so after a failure the
                    // player has to reopen it to try again.
                    CloseWindow();
                    if (!r.IsSuccess)
                    {
                        UIMessageBox.ShowMessageBox("错误", r.ErrorMessage);
                    }
                    else
                    {
                        UIMessageBox.ShowMessageBox("提示", "恭喜！您已成功绑定邀请码！");
                    }
                });
            });
        }

    }
}
