/*
 * A selectable list item that shows a name in a normal look and a highlighted look. It is bound
 * either to an arena config or to a rank-tops entry, switches looks through IsHighlight, and
 * raises Click with itself so one listener can serve many items.
 */
using System;
using WelvaBex.Arena;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    /// <summary>
    /// 竞技场类型项
    /// </summary>
    public sealed class ArenaTypeItemView : MonoBehaviour
    {
        public GameObject NormalView;
        public GameObject HighlightView;
        public Text NormalText;
        public Text HighlightText;

        public event Action<ArenaTypeItemView> Click;

        public ArenaConfig Config { get; private set; }
        public RankTopsInfo TopInfo { get; private set; }
        private bool mIsHighlight;

        /// <summary>
        /// 绑定
        /// </summary>
        public void Bind(ArenaConfig config)
        {
            // Each Bind overload sets only its own property, and the other property keeps its
            // earlier value. Both write the name to both texts, so it reads the same in either
            // look.
            this.Config = config;
            this.NormalText.text = config.Name;
            this.HighlightText.text = config.Name;
        }

        /// <summary>
        /// 绑定
        /// </summary>
        public void Bind(RankTopsInfo topInfo)
        {
            this.TopInfo = topInfo;
            this.NormalText.text = topInfo.Name;
            this.HighlightText.text = topInfo.Name;
        }

        /// <summary>
        /// 是否高亮
        /// </summary>
        public bool IsHighlight
        {
            get
            {
                return this.mIsHighlight;
            }
            set
            {
                // Setting the current value does nothing. Since the field starts false, both views
                // keep their prefab state until true is first set.
                if (this.mIsHighlight == value)
                {
                    return;
                }

                this.mIsHighlight = value;
                this.NormalView.SetActive(!value);
                this.HighlightView.SetActive(value);
            }
        }

        /// <summary>
        /// 点击
        /// </summary>
        public void OnClick()
        {
            GameManager.PlayButtonSFX();
            this.Click?.Invoke(this);
        }
    }
}
