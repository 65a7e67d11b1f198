/*
 * Runs the waiting window for continuing in the current arena. On enable it subscribes to re-login
 * and arena-info events and removes them on disable. It then shows only the loading view and asks
 * ArenaManager to continue. The result, handled on the main thread, either reveals the title,
 * sign-up text and back button or shows an error box. That box can go back or retry the same
 * reset-and-join steps. A re-login success repeats those steps, and info updates for the current
 * arena refresh the sign-up text.
 */
namespace WelvaBex.UI.Window {
    using SoldaRex;
    using WelvaBex.Arena;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class ArenaContinueWindow : WindowBase {
        public GameObject BtnBack;
        public GameObject LoadingView;
        public Text OnlineTextView;
        public Text TitleView;

        private void OnArenaInfoChanged(ArenaChangedInfo info) {
            // Updates for other arenas are ignored.
            if (info.ArenaId == ArenaManager.CurrentArenaId) {
                base.InvokeOnMainThread(delegate {
                    // The window or text may be destroyed before the queued delegate runs.
                    if (!base.IsDestroy && !this.OnlineTextView.IsDestroyed()) {
                        this.OnlineTextView.text = $"当前已报名人数：{info.OnlineText}";
                    }
                });
            }
        }

        public void OnBackClick() {
            GameManager.PlayButtonSFX();
            // Leaves the arena before loading the hall through the loading scene.
            ArenaManager.Quit(ArenaManager.CurrentArenaId, null);
            SoldaRex.AppContext.LoadScene("HallScene", "LoadingScene", null);
        }

        private void OnDisable() {
            // New delegates over the same method and target compare equal, so these removals undo
            // the subscriptions made in OnEnable.
            GameManager.ReLoginSuccess -= new Action(this.OnReLoginSuccess);
            ArenaManager.ArenaInfoChanged -= new Action<ArenaChangedInfo>(this.OnArenaInfoChanged);
        }

        private void OnEnable() {
            GameManager.ReLoginSuccess += new Action(this.OnReLoginSuccess);
            ArenaManager.ArenaInfoChanged += new Action<ArenaChangedInfo>(this.OnArenaInfoChanged);
            this.ResetView();
            this.StartJoin();
        }

        private void OnReLoginSuccess() {
            this.ResetView();
            this.StartJoin();
        }

        /// <summary>
        /// Hides everything except loading, so a retry starts from the same look as the first
        /// attempt.
        /// </summary>
        private void ResetView() {
            this.LoadingView.SetActive(true);
            this.TitleView.gameObject.SetActive(false);
            this.OnlineTextView.gameObject.SetActive(false);
            this.BtnBack.SetActive(false);
        }

        private void StartJoin() {
            ArenaManager.Continue(ArenaManager.CurrentArenaId, delegate (ArenaContinueResult r) {
                if (!base.IsDestroy) {
                    base.InvokeOnMainThread(delegate {
                        // Checked again after the hop, since destruction can happen while the
                        // delegate waits.
                        if (base.IsDestroy) return;
                        this.LoadingView.SetActive(false);
                        if (!r.IsSuccess) {
                            // When the window is inactive, no box appears and the window is left
                            // with loading hidden and nothing else shown.
                            if (base.isActiveAndEnabled && base.gameObject.activeSelf) {
                                // Cancel runs OnBackClick and so quits the arena; retry resets the
                                // view and joins again.
                                UIMessageBox.ShowMessageBox("错误", r.ErrorMessage, false, null, new MessageBoxButtonData[] { new MessageBoxButtonData("取消", d => this.OnBackClick(), 0) { ButtonType = ButtonType.Yellow }, new MessageBoxButtonData("重试", delegate (MessageBoxButtonData d) {
                                    this.ResetView();
                                    this.StartJoin();
                                }, 0) });
                            }
                        } else {
                            this.TitleView.text = r.ArenaName;
                            this.OnlineTextView.text = r.OnlineText;
                            this.TitleView.gameObject.SetActive(true);
                            this.OnlineTextView.gameObject.SetActive(true);
                            this.BtnBack.SetActive(true);
                        }
                    });
                }
            });
        }
    }
}
