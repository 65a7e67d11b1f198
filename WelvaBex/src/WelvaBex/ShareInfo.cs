using Newtonsoft.Json;

namespace WelvaBex {
    /// <summary>
    /// 分享信息
    /// </summary>
    public sealed class ShareInfo
    {
        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; private set; }
        /// <summary>
        /// 描述文本
        /// </summary>
        [JsonProperty("text")]
        public string Text { get; private set; }
        /// <summary>
        /// 图标Url
        /// </summary>
        [JsonProperty("image")]
        public string ImageUrl { get; private set; }
        /// <summary>
        /// 链接地址
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; private set; }
        /// <summary>
        /// 二维码地址
        /// </summary>
        [JsonProperty("qrUrl")]
        public string QRCodeUrl { get; private set; }
        /// <summary>
        /// 回传内容
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; private set; }
    }
}
