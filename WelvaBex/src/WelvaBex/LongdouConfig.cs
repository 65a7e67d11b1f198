using Newtonsoft.Json;

namespace WelvaBex {
    /// <summary>
    /// 支付配置信息
    /// </summary>
    public sealed class LongdouConfig
    {
        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; private set; }
        /// <summary>
        /// 龙豆名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; private set; }
        /// <summary>
        /// 龙豆图标的Url
        /// </summary>
        [JsonProperty("image")]
        public string ImageUrl { get; private set; }
        /// <summary>
        /// 数量
        /// </summary>
        [JsonProperty("num")]
        public int Num { get; private set; }
        /// <summary>
        /// 价格(元)
        /// </summary>
        [JsonProperty("cost")]
        public int Cost { get; private set; }
        /// <summary>
        /// 返利
        /// </summary>
        [JsonProperty("ticket")]
        public int Ticket { get; private set; }
        /// <summary>
        /// 描述
        /// </summary>
        [JsonProperty("text")]
        public string Text { get; private set; }
    }
}
