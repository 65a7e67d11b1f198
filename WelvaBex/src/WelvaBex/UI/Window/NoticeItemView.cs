/*
 * One clickable notice title in the notice list. Its highlight flag picks between two
 * inspector-set groups of sprite, gradient colors and outline color, and OnHighlightChanged
 * applies the chosen group, writing each value only when it differs. Bind stores the news record
 * and shows its title. OnClick plays the button sound and then raises Click with this item, so the
 * owning window can track the selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using WelvaBex.Scene.Hall;
using SoldaRex;

namespace WelvaBex.UI.Window
{
    public sealed class NoticeItemView : MonoBehaviour
    {
        public Text TextView;

        public Image BackgroundImageView;
        public Sprite NormalSprite;
        public Color NormalGradientTopColor;
        public Color NormalGradientBottomColor;
        public Color NormalEffectColor;

        public Sprite HighlightSprite;
        public Color HighlightGradientTopColor;
        public Color HighlightGradientBottomColor;
        public Color HighlightEffectColor;

        private bool mIsHighlight;
        /// <summary>
        /// Both are looked up in Awake on the text object. Either may be absent, and then the
        /// matching colors are skipped.
        /// </summary>
        private Gradient mTextGradient;
        private Outline mTextOutline;

        public event Action<NoticeItemView> Click;

        public NewsInfo NewsInfo { get; private set; }

        private void Awake()
        {
            this.mTextGradient = this.TextView.GetComponent<Gradient>();
            this.mTextOutline = this.TextView.GetComponent<Outline>();
        }

        public bool IsHighlight
        {
            get { return this.mIsHighlight; }
            set
            {
                // There is no equality check here, so every assignment reapplies the visuals. This
                // lets the first assignment after Bind set the look even when the value is false.
                this.mIsHighlight = value;
                this.OnHighlightChanged();
            }
        }

        private void OnHighlightChanged()
        {
            var sprite = this.mIsHighlight ? this.HighlightSprite : this.NormalSprite;
            var top = this.mIsHighlight ? this.HighlightGradientTopColor : this.NormalGradientTopColor;
            var bottom = this.mIsHighlight ? this.HighlightGradientBottomColor : this.NormalGradientBottomColor;
            var effect = this.mIsHighlight ? this.HighlightEffectColor : this.NormalEffectColor;

            // Each value is compared before it is written, so unchanged values are not assigned
            // again.
            if (this.BackgroundImageView.sprite != sprite)
                this.BackgroundImageView.sprite = sprite;
            if (this.mTextGradient != null)
            {
                if (this.mTextGradient.top != top)
                    this.mTextGradient.top = top;
                if (this.mTextGradient.bottom != bottom)
                    this.mTextGradient.bottom = bottom;
            }
            if (this.mTextOutline != null && this.mTextOutline.effectColor != effect)
                this.mTextOutline.effectColor = effect;
        }

        public void Bind(NewsInfo info)
        {
            this.NewsInfo = info;
            this.TextView.text = info.Title;
        }

        public void OnClick()
        {
            GameManager.PlayButtonSFX();
            if (this.Click != null)
                this.Click(this);
        }
    }
}
