/*
 * Shows one entry in a list of other games and opens its download address when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using SoldaRex;
using WelvaBex.Scene.Hall;

namespace WelvaBex.UI.Window
{
    /// <summary>
    /// 更多游戏项。
    /// </summary>
    public sealed class MoreGameItemView : MonoBehaviour
    {
        public Image ImageView;
        public Text NameView;
        public Text TextView;

        private MoreGameInfo mGameInfo;

        public void Bind(MoreGameInfo info)
        {
            mGameInfo = info;
            // A null entry shows a blank sprite and empty texts; an entry without an image address
            // also gets the blank sprite.
            if (mGameInfo == null)
            {
                ImageView.sprite = Resources.Load<Sprite>("Images/blank");
                NameView.text = null;
                TextView.text = null;
                return;
            }
            if (!DataValidator.IsNullOrBlank(info.ImageUrl))
            {
                // The image is loaded from the address through ImageLoader.
                ImageLoader.Load(ImageView, info.ImageUrl);
            }
            else
            {
                ImageView.sprite = Resources.Load<Sprite>("Images/blank");
            }
            NameView.text = mGameInfo.Name;
            TextView.text = mGameInfo.Text;
        }

        public void OnDownloadClick()
        {
            GameManager.PlayButtonSFX();
            // Clicks without an entry or an address do nothing beyond the button sound.
            if (mGameInfo == null || DataValidator.IsNullOrBlank(mGameInfo.Url))
            {
                return;
            }
            Application.OpenURL(mGameInfo.Url);
        }
    }
}
