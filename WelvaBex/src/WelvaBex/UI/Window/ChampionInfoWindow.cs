/*
 * Shows arena champions. Each ChampionItemView is created from a prefab under a parent and bound
 * to one ChampionInfo. Clicking it opens ChampionInfoWindow with that same record as window data.
 * ChampionInfoWindow then fills its avatar, nickname, id, arena name and time views from the
 * message.
 */
using SoldaRex;
using WelvaBex.Arena;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    public sealed class ChampionInfoWindow : WindowBase
    {
        public Image AvatarView;
        public Text NickNameView;
        public Text UidView;
        public Text ArenaNameView;
        public Text DateTimeView;

        public void SetWindowData(UIWindowControllerMessage msg)
        {
            // A missing message, missing data or data of another type leaves every view as it was.
            if (msg == null || msg.Data == null) return;

            var info = msg.Data as ChampionInfo;
            if (info == null) return;

            ImageLoader.Load(AvatarView, info.UserAvatar);
            NickNameView.text = info.UserNickName;
            UidView.text = info.UserId.ToString();
            ArenaNameView.text = info.ArenaName;
            DateTimeView.text = info.DateTime;
        }
    }

    /// <summary>
    /// 冠军项目视图。
    /// </summary>
    public sealed class ChampionItemView : MonoBehaviour
    {
        /// <summary>
        /// 获取或设置头像图像视图。
        /// </summary>
        public Image ImageView;

        /// <summary>
        /// 获取或设置昵称的视图。
        /// </summary>
        public Text NickNameView;

        /// <summary>
        /// 获取或设置时间的视图。
        /// </summary>
        public Text TimeView;

        /// <summary>
        /// Kept from Bind so the click can pass the whole record to the detail window; it is null
        /// until Bind runs.
        /// </summary>
        private ChampionInfo mInfo;

        /// <summary>
        /// 创建视图。
        /// </summary>
        /// <returns></returns>
        public static ChampionItemView Create(GameObject parent)
        {
            // The prefab is loaded from Resources again on every call.
            var obj = Instantiate(Resources.Load("Prefabs/Windows/ChampionItem") as GameObject);

            var view = obj.GetComponent<ChampionItemView>();

            parent.AddChild(obj, false, 0, 0);
            return view;
        }

        /// <summary>
        /// 绑定指定的冠军信息。
        /// </summary>
        /// <param name="info"></param>
        public void Bind(ChampionInfo info)
        {
            mInfo = info;
            // Bind requires non-null info, because its fields are read directly.
            ImageLoader.Load(ImageView, info.UserAvatar);
            NickNameView.text = info.UserNickName;
            TimeView.text = info.DateTime;
        }

        public void OnClickShowMoreInfo()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.CreateWindow("ChampionInfoWindow", mInfo);
        }
    }
}
