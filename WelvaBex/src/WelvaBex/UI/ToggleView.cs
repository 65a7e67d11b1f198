/*
 * Acts as a two-state switch that shows OnView when on and OffView when off. OnClick flips IsOn
 * and plays the button sound. The IsOn setter updates both objects and raises ValueChanged on
 * every set, even if the value did not change.
 */
namespace WelvaBex.UI {
    using System;
    using UnityEngine;

    public sealed class ToggleView : MonoBehaviour {
        [PropertyInspector("IsOn"), SerializeField]
        private bool _IsOn;
        public GameObject OffView;
        public GameObject OnView;

        public void OnClick() {
            this.IsOn = !this.IsOn;
            GameManager.PlayButtonSFX();
        }

        public bool IsOn {
            get => 
                this._IsOn;
            set {
                this._IsOn = value;
                // SetActive is called only when the object's own active flag differs.
                if (this.OnView.activeSelf != this._IsOn) {
                    this.OnView.SetActive(this._IsOn);
                }
                if (this.OffView.activeSelf != !this._IsOn) {
                    this.OffView.SetActive(!this._IsOn);
                }
                if (this.ValueChanged != null) {
                    this.ValueChanged(this);
                }
            }
        }

        public event Action<ToggleView> ValueChanged;
    }
}
