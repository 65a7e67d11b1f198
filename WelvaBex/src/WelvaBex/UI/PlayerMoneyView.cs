/*
 * Shows the current player's money, card and Longdou counts, and opens the matching purchase
 * window when each is clicked, after playing the button sound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SoldaRex;

namespace WelvaBex.UI
{
    public sealed class PlayerMoneyView : MonoBehaviour
    {
        public Text MoneyView;
        public Text CardView;
        public Text LongdouView;

        // Use this for initialization
        void Start()
        {
            UpdateView();
        }

        /// <summary>
        /// 更新玩家信息
        /// </summary>
        public void UpdateView()
        {
            var playerInfo = AppContext.CurrentPlayer;

            if (playerInfo == null)
            {
                // With no player, every counter shows 0.
                MoneyView.text = "0";
                CardView.text = "0";
                LongdouView.text = "0";

                return;
            }
            // Counts are shown with plain ToString, without separators.
            MoneyView.text = playerInfo.Money.ToString();
            CardView.text = playerInfo.Cards.ToString();
            LongdouView.text = playerInfo.Longdou.ToString();
        }

        /// <summary>
        /// 添加金币
        /// </summary>
        public void OnMoneyClick()
        {
            GameManager.PlayButtonSFX();

            // The referrer id comes from PlayerPrefs, not from the player object; a missing key
            // reads as an empty string, so missing, blank and "0" all count as unbound.
            string parentId = PlayerPrefs.GetString("parentId");

            if (DataValidator.IsNullOrBlank(parentId) || parentId == "0")
            {
                //棋牌充值必须绑定推荐人,否则跳转至绑定窗口
                UIWindowController.CreateWindow("BindParentIdWindow");
            }
            else
            {
                //接受充值用户不需绑定推荐码界面
                UIWindowController.CreateWindow("RechargeWindow");
            }
        }

        /// <summary>
        /// 添加房卡
        /// </summary>
        public void OnCardClick()
        {
            GameManager.PlayButtonSFX();

            // Card and Longdou purchases open their windows with no referrer check.
            UIWindowController.CreateWindow("BuyCardWindow");
        }

        /// <summary>
        /// 添加龙豆
        /// </summary>
        public void OnLongdouClick()
        {
            GameManager.PlayButtonSFX();

            UIWindowController.CreateWindow("BuyLongdouWindow");
        }
    }
}
