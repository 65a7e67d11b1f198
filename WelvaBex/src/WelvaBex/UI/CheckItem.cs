/*
 * Wraps a Toggle with a label. Awake finds a missing Toggle or CanvasGroup on the same object,
 * applies TextColor to the label, and turns each toggle change into a ValueChanged event after the
 * button sound. The properties read and write checked state, group and label through the toggle,
 * and give false or null when there is no toggle. Checkable turns the toggle on or off and dims
 * the item to half alpha when it cannot be checked.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SoldaRex;

namespace WelvaBex.UI
{
    /// <summary>
    ///     选中子项.
    /// </summary>
    public class CheckItem : MonoBehaviour
    {
        #region 实例.
        /// <summary>
        ///     子项的文本显示.
        /// </summary>
        public Text TextView;

        /// <summary>
        /// Applied to the label only once, in Awake.
        /// </summary>
        public Color TextColor;

        /// <summary>
        ///     Toggle.
        /// </summary>
        public Toggle ToggleView;

        public CanvasGroup CanvasGroupView;

        public string Id;

        #region 属性.
        [SerializeField]
        [PropertyInspector("Checkable")]
        private bool _checkable = true;

        private void Awake()
        {
            if (ToggleView == null)
            {
                ToggleView = GetComponent<Toggle>();
            }

            if (CanvasGroupView == null)
            {
                CanvasGroupView = GetComponent<CanvasGroup>();
            }

            // TextView must be assigned, because it is used before any null test.
            if (TextView.color != TextColor)
            {
                TextView.color = TextColor;
            }

            if (ToggleView != null)
            {
                // The toggle fires on every change, including Checked being set in code or a
                // toggle group switching this item off. Handlers receive the item and read Checked
                // to learn the new state.
                ToggleView.onValueChanged.AddListener(b =>
                {
                    GameManager.PlayButtonSFX();
                    if (ValueChanged != null)
                    {
                        ValueChanged(this);
                    }
                });
            }
        }

        public event Action<CheckItem> ValueChanged;

        /// <summary>
        ///     是否可选中.
        /// </summary>
        public bool Checkable
        {
            set
            {
                _checkable = value;
                if (ToggleView != null)
                {
                    // A disabled Toggle no longer reacts to clicks but keeps its current isOn.
                    ToggleView.enabled = value;
                }

                OnCheckableChanged();
            }
            get
            {
                return _checkable;
            }
        }

        /// <summary>
        ///     选中状态.
        /// </summary>
        public bool Checked
        {
            get
            {
                return ToggleView == null ? false : ToggleView.isOn;
            }
            set
            {
                if (ToggleView != null)
                {
                    // Setting this raises ValueChanged through the listener added in Awake.
                    ToggleView.isOn = value;
                }
            }
        }

        /// <summary>
        ///     所在分组.
        /// </summary>
        public ToggleGroup Group
        {
            get
            {
                return ToggleView == null ? null : ToggleView.group;
            }
            set
            {
                if (ToggleView != null)
                {
                    ToggleView.group = value;
                }
            }
        }

        /// <summary>
        ///     文本.
        /// </summary>
        public string Text
        {
            get
            {
                // The test is on ToggleView, not TextView: with no toggle the getter gives null
                // and the setter does nothing.
                return ToggleView == null ? null : TextView.text;
            }
            set
            {
                if (ToggleView != null)
                {
                    TextView.text = value;
                }
            }
        }
        #endregion
        #endregion

        #region 方法-事件.
        /// <summary>
        ///     可选状态改变.
        /// </summary>
        private void OnCheckableChanged()
        {
            if (CanvasGroupView != null)
            {
                // Full alpha when the item can be checked, 0.5 otherwise.
                CanvasGroupView.alpha = _checkable ? 1 : 0.5f;
            }
        }
        #endregion
    }
}
