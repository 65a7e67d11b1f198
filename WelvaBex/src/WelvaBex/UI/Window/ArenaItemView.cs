/*
 * Shows one arena entry in a list. Bind keeps the info, starts loading its image and fills in the
 * name, the online count with a suffix and the player text. A click plays the button sound and
 * raises Click with this view, so the listener can read ArenaInfo.
 */
namespace WelvaBex.UI.Window {
    using SoldaRex;
    using WelvaBex.Arena;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class ArenaItemView : MonoBehaviour {
        public Image ImageView;
        public Text OnlineNumView;
        public Text PlayerNumView;
        public Text TitleView;

        public void Bind(ArenaInfo info) {
            this.ArenaInfo = info;
            ImageLoader.Load(this.ImageView, info.Image, null);
            this.TitleView.text = info.Name;
            this.OnlineNumView.text = $"{info.OnlineNum}人";
            this.PlayerNumView.text = info.PlayerNumText;
        }

        public void OnClick() {
            GameManager.PlayButtonSFX();
            if (this.Click != null) {
                this.Click(this);
            }
        }

        public ArenaInfo ArenaInfo { get; private set; }

        public event Action<ArenaItemView> Click;
    }
}
