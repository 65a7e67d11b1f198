using Newtonsoft.Json;

namespace WelvaBex {
    /// <summary>
    /// 充值配置信息
    /// </summary>
    public sealed class RechargeConfig
    {
        /// <summary>
        /// 兑换比率
        /// </summary>
        [JsonProperty("rate")]
        public int Rate { get; private set; }
        /// <summary>
        /// 菜单项
        /// </summary>
        [JsonProperty("amounts")]
        public int[] Amounts { get; private set; }
        /// <summary>
        /// 金额上限
        /// </summary>
        [JsonProperty("max")]
        public int Max { get; private set; }
        /// <summary>
        /// 金额下限
        /// </summary>
        [JsonProperty("min")]
        public int Min { get; private set; }
        /// <summary>
        /// 描述
        /// </summary>
        [JsonProperty("text")]
        public string Text { get; private set; }
    }
}
