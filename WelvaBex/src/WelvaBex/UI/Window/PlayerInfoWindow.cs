/*
 * Shows the current player's profile, currency counts, phone binding and real-name status. Each
 * time the window is enabled it subscribes to AppContext.CurrentPlayerChanged and starts
 * BindViews. A change event restarts BindViews on the main thread, and the subscription is dropped
 * on disable. The two buttons open the phone binding window and the real-name window, and each is
 * shown only while its data is missing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using SoldaRex;
using SoldaRex.Models;

namespace WelvaBex.UI.Window
{
    public sealed class PlayerInfoWindow : WindowBase
    {
        public Image AvatarView;
        public Text NickNameView;
        public Text UidView;
        public Text PhoneView;
        public GameObject BtnBindPhone;
        public Text IDCardView;
        public GameObject BtnRealNameAuth;
        public Text MoneyView;
        public Text CardView;
        public Text LongdouView;
        public Text TicketView;

        private void OnEnable()
        {
            AppContext.CurrentPlayerChanged += this.OnCurrentPlayerChanged;
            this.StartCoroutine(this.BindViews());
        }

        private void OnDisable()
        {
            AppContext.CurrentPlayerChanged -= this.OnCurrentPlayerChanged;
        }

        private void OnCurrentPlayerChanged(PlayerInfo obj)
        {
            // As with the other callbacks here, starting the coroutine goes through
            // InvokeOnMainThread.
            this.InvokeOnMainThread(() => this.StartCoroutine(this.BindViews()));
        }

        private IEnumerator BindViews()
        {
            // The player is read once, so one run shows a single snapshot even if the player
            // changes partway through; a later change starts a new run. With no player, nothing is
            // updated.
            var player = AppContext.CurrentPlayer;
            if (player == null)
                yield break;
            // A missing avatar URL resets the image to the blank sprite, so an earlier avatar is
            // not left behind.
            if (player.Avatar.IsNullOrBlank())
                this.AvatarView.sprite = Resources.Load<Sprite>("Images/blank");
            else
                ImageLoader.Load(this.AvatarView, player.Avatar);
            // Each yield return 1 waits one frame, which spreads the assignments over six frames.
            yield return 1;
            this.NickNameView.text = player.NickName;
            this.UidView.text = player.Id.ToString();
            yield return 1;
            this.MoneyView.text = player.Money.ToString();
            this.CardView.text = player.Cards.ToString();
            yield return 1;
            this.LongdouView.text = player.Longdou.ToString();
            this.TicketView.text = player.Ticket.ToString();
            yield return 1;
            if (player.Phone.IsNullOrBlank())
            {
                this.PhoneView.text = "未绑定";
                if (!this.BtnBindPhone.activeSelf)
                    this.BtnBindPhone.SetActive(true);
            }
            else
            {
                this.PhoneView.text = player.Phone;
                if (this.BtnBindPhone.activeSelf)
                    this.BtnBindPhone.SetActive(false);
            }
            yield return 1;
            // The player counts as verified only when both the ID number and the real name are
            // present. If either is blank, the auth button is shown and the label shows the
            // unverified text.
            if (player.IdCardNo.IsNullOrBlank() || player.RealName.IsNullOrBlank())
            {
                this.IDCardView.text = "未认证";
                if (!this.BtnRealNameAuth.activeSelf)
                    this.BtnRealNameAuth.SetActive(true);
            }
            else
            {
                this.IDCardView.text = player.IdCardNo;
                if (this.BtnRealNameAuth.activeSelf)
                    this.BtnRealNameAuth.SetActive(false);
            }
        }

        public void OnBindPhoneClick()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.CreateWindow("BindPhoneWindow");
        }

        public void OnRealNameAuthClick()
        {
            GameManager.PlayButtonSFX();
            UIWindowController.CreateWindow("RealNameAuthWindow");
        }
    }
}
