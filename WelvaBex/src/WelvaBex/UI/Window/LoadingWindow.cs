/*
 * Shows a loading overlay with a spinning indicator and a label. The static Show methods create
 * the window by prefab name and return its component. Update rotates the indicator while animation
 * is on, and resets its rotation once after StopAnimation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    /// <summary>
    /// 加载动画窗口。
    /// </summary>
    public sealed class LoadingWindow : WindowBase
    {
        [SerializeField]
        private Image Indicator;

        [SerializeField]
        private Text Label;

        /// <summary>
        /// Owning window, with its hide sound turned off. It is set either in Awake or by Show,
        /// whichever runs first.
        /// </summary>
        public UIWindow Window { get; private set; }

        /// <summary>
        /// Makes the rotation reset in Update happen only once per stop.
        /// </summary>
        private bool mRestore;
        /// <summary>
        /// Degrees per second; 600 is about 1.7 turns a second.
        /// </summary>
        public float Speed = 600;

        private bool mAnimateable = true;

        private void Awake()
        {
            if (Window == null)
            {
                Window = GetComponent<UIWindow>();
                Window.PlaySoundOnHide = false;
            }
        }

        void Update()
        {
            if (mAnimateable)
            {
                // The negative angle turns the indicator clockwise. Scaling by frame time keeps
                // the speed independent of frame rate.
                Indicator.transform.Rotate(0, 0, -Speed * Time.deltaTime);
            }
            else if (!mRestore)
            {
                Indicator.transform.rotation = Quaternion.identity;
                mRestore = true;
            }
        }

        public string Text
        {
            get { return Label.text; }
            set { Label.text = value; }
        }

        public Sprite Image
        {
            get { return Indicator.sprite; }
            set { Indicator.sprite = value; }
        }

        public void PlayAnimation()
        {
            // Re-arms the one-time rotation reset for the next stop.
            mRestore = false;
            mAnimateable = true;
        }

        public void StopAnimation()
        {
            mRestore = false;
            mAnimateable = false;
        }

        /// <summary>
        /// 显示加载窗口。
        /// </summary>
        public static LoadingWindow Show(string text = null, Action callback = null)
        {
            UIWindow window = UIWindowController.CreateWindow("LoadingWindow", callback: callback);
            LoadingWindow loadingWindow = window.GetComponent<LoadingWindow>();
            if (loadingWindow.Window == null)
            {
                loadingWindow.Window = window;
                loadingWindow.Window.PlaySoundOnHide = false;
            }
            // A null text keeps whatever label the window already shows.
            if (text != null)
            {
                loadingWindow.Text = text;
            }
            return loadingWindow;
        }

        /// <summary>
        /// 显示加载窗口。
        /// </summary>
        public static LoadingWindow ShowAlphaWindow(string text = null, Action callback = null)
        {
            // Same as Show, but creates the window from a different prefab name.
            UIWindow window = UIWindowController.CreateWindow("AlphaLoadingWindow", callback: callback);
            LoadingWindow loadingWindow = window.GetComponent<LoadingWindow>();
            if (loadingWindow.Window == null)
            {
                loadingWindow.Window = window;
                loadingWindow.Window.PlaySoundOnHide = false;
            }
            if (text != null)
            {
                loadingWindow.Text = text;
            }
            return loadingWindow;
        }
    }
}
