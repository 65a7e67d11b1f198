/*
 * Share panel that loads the share settings and shows their QR code image and text. A click passes
 * the share fields to the platform share call. The view is bound at Start and again after each
 * successful re-login, and that subscription is removed on destroy.
 */
using WelvaBex;
using WelvaBex.Scene.Hall;

using WelvaBex.UI.Window;
using SoldaRex;
using SoldaRex.PlatformBridge;
using SoldaRex.UI;
using UnityEngine.UI;
using UnityEngine;

namespace WelvaBex.UI.Window
{
  public sealed class ShareWindow: WindowBase
  {
    public Image QRImageView;

    public Image AppIconView;

    public GameObject LoadingView;

    public Text TextView;

    private ShareInfo mShareInfo;

    void Start()
    {
      BindView();
      GameManager.ReLoginSuccess += BindView;
    }

    protected override void OnDestroy()
    {
      GameManager.ReLoginSuccess -= BindView;
      base.OnDestroy();
    }

    private void BindView()
    {
      var config = AppContext.GetValue<GameSettings>("Game.Settings");
      // Without share settings the loading view is hidden and mShareInfo stays null, and OnClick
      // only reports it.
      if(config == null || config.ShareInfo == null)
      {
        LoadingView.SetActive(false);
        Debug.LogWarning("分享下载配置信息不存在");
        return;
      }
      LoadingView.SetActive(true);

      mShareInfo = config.ShareInfo;

      // The loading view stays visible until the QR image load callback hides it and shows the app
      // icon.
      ImageLoader.Load(QRImageView, mShareInfo.QRCodeUrl, () =>
      {
        LoadingView.SetActive(false);
        AppIconView.gameObject.SetActive(true);
        
      });

      TextView.text = mShareInfo.Content;
    }

    public void OnClick()
    {
      GameManager.PlayButtonSFX();
      if (mShareInfo == null)
      {
        UIGameToastController.AddToast(new GameToastData("分享下载配置信息不存在"));
        return;
      }
      // A null ImageUrl falls back to a fixed icon address.
      PlatformManager.Current.Share(mShareInfo.Name, mShareInfo.Text, mShareInfo.Url, mShareInfo.ImageUrl ?? "https://image.example/app/icon/app_icon_128.png");
    }
  }
}
