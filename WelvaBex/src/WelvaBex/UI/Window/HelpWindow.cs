/*
 * Shows help content, either as text passed in directly or as text downloaded from a web address.
 * OnEnable clears the view and shows the loading indicator. SetWindowData then either fills the
 * text at once or starts the Download coroutine, which fills the text, hides the indicator and
 * resets the scroll position when the request ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SoldaRex;

namespace WelvaBex.UI.Window
{
    /// <summary>
    /// 帮助窗口。用于显示帮助文本和网络内容。
    /// </summary>
    public sealed class HelpWindow : WindowBase
    {
        public Image TitleImage;

        /// <summary>
        /// 帮助文本或富文本
        /// </summary>
        public Text TextView;
        public GameObject LoadingView;

        // 网络地址。
        private string mUrl;

        private void OnEnable()
        {
            // Reset on each enable so earlier content does not show while new content loads.
            TextView.text = null;
            LoadingView.SetActive(true);
        }

        /// <summary>
        /// 设置参数。参数如为网络地址，则转到加载模式。
        /// </summary>
        public void SetWindowData(UIWindowControllerMessage msg)
        {
            // With no data, the loading indicator stays visible.
            if (msg == null || msg.Data == null)
            {
                return;
            }

            // The lowered, trimmed copy is used only to test the scheme; the request address is
            // built from the original value.
            string data = msg.Data.ToString().ToLower().Trim();
            if (data.StartsWith("http://") || data.StartsWith("https://"))
            {
                // Appending a random number as the query gives each request a different address.
                mUrl = string.Format("{0}?{1}", msg.Data, new System.Random().Next());
                StartCoroutine(Download());
            }
            else
            {
                LoadingView.SetActive(false);
                TextView.text = msg.Data.ToString();
                ScrollToTop();
            }
        }

        public void SetTitleImage(Sprite sprite)
        {
            TitleImage.overrideSprite = sprite;
            // Resizes the image to the pixel size of the override sprite.
            TitleImage.SetNativeSize();
        }

        private IEnumerator Download()
        {
            WWW www = new WWW(mUrl);

            yield return www;

            // On success the bold tags and the literal backslash-n sequences are removed; on
            // failure the error text is shown instead.
            if (DataValidator.IsNullOrBlank(www.error))
            {
                TextView.text = (www.text ?? string.Empty).Replace("[b]", string.Empty).Replace("[/b]", string.Empty).Replace("\\n", string.Empty);
            }
            else
            {
                TextView.text = www.error;
            }

            // Waits one more frame before hiding the indicator and resetting the scroll.
            yield return 1;

            LoadingView.SetActive(false);
            ScrollToTop();

            www.Dispose();
        }

        /// <summary>
        /// 滚动到顶部显示。
        /// </summary>
        private void ScrollToTop()
        {
            // Setting the text's local y to 0 moves it back to its top position.
            Vector3 p = TextView.transform.localPosition;
            p.y = 0;
            TextView.transform.localPosition = p;
        }
    }
}
