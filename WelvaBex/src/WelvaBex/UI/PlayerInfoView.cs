/*
 * Shows the current player's nickname, UID and avatar from AppContext.CurrentPlayer; Start fills
 * it once and UpdateView can be called again to refresh. The avatar image stays hidden until a
 * sprite is available and is shown again in the ImageLoader callback.
 */
using UnityEngine;
using UnityEngine.UI;
using SoldaRex;

namespace WelvaBex.UI
{
    public sealed class PlayerInfoView : MonoBehaviour
    {
        public Image AvatarView; //头像
        public Text NickNameView; //昵称
        public Text UidView; //ID


        // Use this for initialization
        void Start()
        {
            UpdateView();
        }

        /// <summary>
        /// 更新玩家信息
        /// </summary>
        public void UpdateView()
        {
            var playerInfo = AppContext.CurrentPlayer;

            // With no player the avatar is hidden and both text fields are emptied.
            if (playerInfo == null)
            {
                AvatarView.gameObject.SetActive(false);
                NickNameView.text = null;
                UidView.text = null;

                return;
            }

            NickNameView.text = playerInfo.NickName;
            UidView.text = string.Format("UID:{0}", playerInfo.Id);


            if (AvatarView.sprite == null)
            {
                AvatarView.gameObject.SetActive(false);
            }

            // With no avatar address the sprite is cleared and the image shown empty.
            if (DataValidator.IsNullOrBlank(playerInfo.Avatar))
            {
                AvatarView.sprite = null;

                if (AvatarView.gameObject.activeSelf == false)
                {
                    AvatarView.gameObject.SetActive(true);
                }
            }
            else
            {
                if (AvatarView.sprite == null)
                {
                    AvatarView.gameObject.SetActive(false);
                }

                ImageLoader.Load(AvatarView, playerInfo.Avatar, () =>
                {
                    // IsDestroyed is checked first, so a view gone before the callback runs is
                    // left alone.
                    if (!AvatarView.IsDestroyed() && AvatarView.gameObject.activeSelf == false)
                    {
                        AvatarView.gameObject.SetActive(true);
                    }
                    return;
                });
            }
        }

        public void OnAvatarClick()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.CreateWindow("PlayerInfoWindow");
        }
    }
}
