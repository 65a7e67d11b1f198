using SoldaRex;
using SoldaRex.UI;
using WelvaBex.UIs;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    /// <summary>
    /// 购买龙豆窗口项目视图。
    /// </summary>
    public sealed class BuyLongdouItemView : MonoBehaviour
    {
        /// <summary>
        /// 获取或设置标题视图。
        /// </summary>
        public Text TitleView;

        /// <summary>
        /// 获取或设置图像视图。
        /// </summary>
        public Image ImageView;

        /// <summary>
        /// 获取或设置门票视图。
        /// </summary>
        public GameObject TicketView;

        /// <summary>
        /// 获取或设置门票的值视图。
        /// </summary>
        public Text TicketValueView;

        /// <summary>
        /// 获取或设置价格视图。
        /// </summary>
        public ImageNum PriceView;

        private LongdouConfig mConfig;

        /// <summary>
        /// 绑定指定的龙豆配置项目。
        /// </summary>
        /// <param name="info"></param>
        public void Bind(LongdouConfig info)
        {
            // A null config destroys this item instead of leaving an empty row in the list.
            mConfig = info;
            if (mConfig == null)
            {
                Destroy(gameObject);
                return;
            }

            TitleView.text = info.Name;
            ImageLoader.Load(ImageView, info.ImageUrl);
            PriceView.CurrentNum = info.Cost;
            // The ticket badge is shown only for a positive ticket count; zero or negative hides
            // it.
            if (info.Ticket > 0)
            {
                TicketValueView.text = string.Format("x{0}", info.Ticket);
                TicketView.SetActive(true);
            }
            else TicketView.SetActive(false);
        }

        /// <summary>
        /// 在购买按钮被点击时发生。
        /// </summary>
        public void OnBuyClick()
        {
            GameManager.PlayButtonSFX();
            // Uses the config bound last; clicking before Bind runs would dereference a null
            // config.
            GameManager.Payment(ProductType.Longdou, mConfig.Id);
        }
    }

    /// <summary>
    /// 购买龙豆窗口。
    /// </summary>
    public sealed class BuyLongdouWindow : WindowBase
    {
        public Transform GroupView;

        private BuyLongdouItemView mPrefab;
        private IEnumerator mBindItems;

        // Use this for initialization
        void Start()
        {
            BindView();

            // A relogin rebuilds the list, since the settings may have been reloaded; OnDestroy
            // removes the handler so a destroyed window is not called.
            GameManager.ReLoginSuccess += BindView;
        }

        protected override void OnDestroy()
        {
            GameManager.ReLoginSuccess -= BindView;
            // The list filling on the shared handler ends with the window.
            if (mBindItems != null)
                MainThreadHandler.StopTheCoroutine(mBindItems);
            base.OnDestroy();
        }

        private void BindView()
        {
            // Settings are read from the shared context each time, so a rebind picks up the
            // current list.
            var config = AppContext.GetValue<GameSettings>("Game.Settings", null);
            if (config == null || DataValidator.IsNullOrBlank(config.LongdouConfigs))
            {
                Debug.LogWarning("不存在龙豆配置信息");
                return;
            }

            // Runs on the shared main-thread handler rather than this component, so hiding the
            // window does not stop it; a rebind stops the earlier fill, and so does OnDestroy.
            if (mBindItems != null)
                MainThreadHandler.StopTheCoroutine(mBindItems);
            mBindItems = BindItems(config.LongdouConfigs);
            MainThreadHandler.StartNewCoroutine(mBindItems);
        }

        private IEnumerator BindItems(IList<LongdouConfig> list)
        {
            // Old items are cleared first so a rebind after relogin does not duplicate rows.
            GroupView.ClearChild();

            // The short delay before filling lets the window open before items are created.
            yield return new WaitForSeconds(0.35f);

            if (mPrefab == null)
            {
                mPrefab = Resources.Load<BuyLongdouItemView>("Prefabs/Windows/BuyLongdouItem");
                yield return null;
            }

            // One item is created per frame, and binding happens a frame after parenting, to
            // spread the work over several frames.
            foreach (var item in list)
            {
                var view = Instantiate(mPrefab);
                view.transform.SetParent(GroupView, false);
                yield return null;

                view.Bind(item);
                yield return null;
            }
        }
    }
}
