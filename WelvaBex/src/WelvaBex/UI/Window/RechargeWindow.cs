/*
 * Recharge window with preset amount buttons, a free amount field and a converted value for the
 * typed amount. BindView reads the recharge config from AppContext, builds one RechargeItemView
 * per configured amount, and writes the min/max title and the tip text. It runs on Start and again
 * after each successful relogin until the window is destroyed. Selecting a preset highlights it
 * and copies its amount into the input field, whose change handler updates the converted value.
 * Paying requires a stored parent id; without one, the parent binding window opens instead.
 */
using UnityEngine;
using UnityEngine.UI;

using SoldaRex;

namespace WelvaBex.UI.Window
{
    public sealed class RechargeWindow : WindowBase
    {
        public Text TitleView;
        public Text TipsView;

        public ImageNum MoneyValueView;
        public InputField InputFieldView;
        public Transform PayGroupView;

        /// <summary>
        /// Set by BindView. OnInputValueChanged uses its Rate, and BindRechargeItems uses its
        /// Amounts.
        /// </summary>
        private RechargeConfig mRechargeConfig;
        private RechargeItemView mItemPrefab;

        private RechargeItemView mCurrentItem;

        private void Start()
        {
            this.BindView();
            GameManager.ReLoginSuccess += this.BindView;
        }

        protected override void OnDestroy()
        {
            GameManager.ReLoginSuccess -= this.BindView;
            base.OnDestroy();
        }

        private void BindView()
        {
            var settings = AppContext.GetValue<GameSettings>("Game.Settings");
            if (settings == null || settings.RechargeConfig == null)
            {
                UIMessageBox.ShowMessageBox("错误", "充值参数错误", 
                    new MessageBoxButtonData("确定", data => this.CloseWindow()));
                Debug.LogError("RechargeWindow 充值参数错误，配置信息不存在");
                return;
            }

            this.mRechargeConfig = settings.RechargeConfig;
            // The prefab is loaded once and reused when a relogin rebinds the view.
            if (this.mItemPrefab == null)
                this.mItemPrefab = Resources.Load<RechargeItemView>("Prefabs/Windows/RechargeItem");
            this.BindRechargeItems();
            this.TitleView.text = string.Format("请输入您要充值的其它金额（￥{0}~￥{1}）", this.mRechargeConfig.Min, this.mRechargeConfig.Max);
            this.TipsView.text = string.Format("Tips:{0}", this.mRechargeConfig.Text);
            if (this.mCurrentItem != null)
                this.OnItemSelectedChanged(this.mCurrentItem);
        }

        private void BindRechargeItems()
        {
            this.PayGroupView.ClearChild();
            if (this.mRechargeConfig.Amounts.IsNullOrBlank())
                return;
            var index = 0;
            foreach (var item in this.mRechargeConfig.Amounts)
            {
                var itemView = Instantiate(this.mItemPrefab);
                itemView.transform.SetParent(this.PayGroupView, false);
                itemView.Value = item;
                // Only the first amount starts highlighted, and its value fills the input field;
                // for example, amounts 10, 50 and 100 start with 10 selected.
                itemView.IsHighLight = index++ == 0;
                itemView.Click += this.OnItemSelectedChanged;
                if (itemView.IsHighLight)
                    this.InputFieldView.text = item.ToString();
            }
        }

        public void OnInputValueChanged()
        {
            var inputNum = this.InputFieldView.text.ToInt();
            // The shown value is the parsed amount times the config rate; for example, 50 with
            // rate 10 shows 500.
            this.MoneyValueView.CurrentNum = inputNum * this.mRechargeConfig.Rate;
            Debug.Log("OnInputValueChanged : " + inputNum);
        }

        public void OnItemSelectedChanged(RechargeItemView data)
        {
            if (data == null)
                return;
            RechargeItemView currentItemView = null;
            // The current item is found by scanning the group's children for the first highlighted
            // one, not by reading mCurrentItem.
            for (int i = 0; i < this.PayGroupView.childCount; i++)
            {
                var itemView = this.PayGroupView.GetChild(i).GetComponent<RechargeItemView>();
                if (itemView.IsHighLight)
                {
                    currentItemView = itemView;
                    break;
                }
            }
            // Clicking the item that is already highlighted does nothing.
            if (data == currentItemView)
                return;
            if (currentItemView != null)
                currentItemView.IsHighLight = false;
            data.IsHighLight = true;
            this.InputFieldView.text = data.Value.ToString();
            this.mCurrentItem = data;
        }

        public void OnPayClick()
        {
            GameManager.PlayButtonSFX();
            var parentId = PlayerPrefs.GetString("parentId");
            // A missing id or the value "0" counts as unbound, so the parent binding window opens
            // and no payment starts.
            if (parentId.IsNullOrBlank() || parentId == "0")
            {
                UIWindowController.CreateWindow("BindParentIdWindow");
                return;
            }
            // The input field text is passed on as it stands, so the payment uses whatever the
            // field holds, whether it came from a preset click or a manual edit.
            GameManager.Payment(ProductType.Money, this.InputFieldView.text);
        }
    }
}
