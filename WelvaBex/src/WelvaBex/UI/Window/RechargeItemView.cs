/*
 * One preset recharge amount button with a normal look and a highlighted look. Setting Value
 * writes the number to both image numbers. Setting IsHighLight shows exactly one of the two views.
 * Both setters skip unchanged values. OnClick plays the button sound and raises Click with this
 * item, so the recharge window can move the highlight.
 */
using System;
using UnityEngine;

using SoldaRex;

namespace WelvaBex.UI.Window
{
    public sealed class RechargeItemView : MonoBehaviour
    {
        public GameObject NormalView;
        public GameObject HighLightView;

        public ImageNum NormalNumView;
        public ImageNum HighLightNumView;

        private int mValue;
        private bool mIsHighLight;

        public event Action<RechargeItemView> Click;

        public int Value
        {
            get { return this.mValue; }
            set
            {
                // Because of this check, assigning 0 to a new item, which equals the field's
                // default, does not update the number views.
                if (this.mValue == value)
                    return;
                this.mValue = value;
                this.OnValueChanged();
            }
        }

        private void OnValueChanged()
        {
            this.NormalNumView.CurrentNum = this.mValue;
            this.HighLightNumView.CurrentNum = this.mValue;
        }

        public bool IsHighLight
        {
            get { return this.mIsHighLight; }
            set
            {
                // A new item's flag starts false, so assigning false skips OnHighLightChanged and
                // the views keep their prefab state.
                if (this.mIsHighLight == value)
                    return;
                this.mIsHighLight = value;
                this.OnHighLightChanged();
            }
        }

        private void OnHighLightChanged()
        {
            if (this.NormalView.activeSelf != !this.mIsHighLight)
                this.NormalView.SetActive(!this.mIsHighLight);
            if (this.HighLightView.activeSelf != this.mIsHighLight)
                this.HighLightView.SetActive(this.mIsHighLight);
        }

        public void OnClick()
        {
            GameManager.PlayButtonSFX();
            if (this.Click != null)
                this.Click(this);
        }
    }
}
