using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    /// <summary>
    /// 竞赛门票信息
    /// </summary>
    public sealed class ArenaTicketInfo
    {
        public ArenaTicketInfo() { }

        /// <summary>
        /// 入赛券
        /// </summary>
        [JsonProperty("ticket")]
        public int Ticket { get; private set; }

        /// <summary>
        /// 门票龙豆价格
        /// 如果大于0则标识可以用龙豆报名此赛事
        /// </summary>
        [JsonProperty("longdou")]
        public int Longdou { get; private set; }
    }
}
