/*
 * A single bag list item. Bind stores the BagInfo and shows its image, IsHighlight toggles the
 * highlight object, and a click plays the button sound and raises Click with this item.
 */
using System;
using SoldaRex;
using WelvaBex.Scene.Hall;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    public sealed class BagItemView : MonoBehaviour
    {
        public event Action<BagItemView> Click;

        public GameObject HighlightView;
        public Image ImageView;

        private bool mIsHighlight;

        public bool IsHighlight
        {
            get { return mIsHighlight; }
            set
            {
                // Setting the same value twice returns early and touches nothing.
                if (mIsHighlight == value)
                {
                    return;
                }
                mIsHighlight = value;
                // SetActive is called only when the object's active state actually differs from
                // the flag.
                if (HighlightView.activeSelf != mIsHighlight)
                {
                    HighlightView.SetActive(mIsHighlight);
                }
            }
        }

        public BagInfo Bag
        {
            get;
            private set;
        }

        public void Bind(BagInfo info)
        {
            Bag = info;

            // A URL that is not blank is handed to ImageLoader; otherwise the local blank sprite
            // is shown.
            if (!DataValidator.IsNullOrBlank(info.ImageUrl))
            {
                ImageLoader.Load(ImageView, info.ImageUrl, null);
            }
            else
            {
                ImageView.sprite = Resources.Load<Sprite>("Images/blank");
            }
        }

        public void OnClick()
        {
            GameManager.PlayButtonSFX();
            if (Click != null)
            {
                Click(this);
            }
        }

    }
}
