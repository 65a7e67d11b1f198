using System.Collections.Generic;

using SoldaRex;
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    /// <summary>
    /// 赛场详情
    /// </summary>
    public sealed class ArenaDetail : Response
    {
        /// <summary>
        /// Reply to ArenaRoute.ENTRY.
        /// </summary>
        public ArenaDetail() { }

        /// <summary>
        /// 当前用户晋级状态
        /// </summary>
        [JsonProperty("state")]
        public ArenaState State { get; set; }

        /// <summary>
        /// 荣誉榜
        /// </summary>
        [JsonProperty("champions")]
        public List<ChampionInfo> Champions { get; set; }

        /// <summary>
        /// 奖励排列
        /// </summary>
        [JsonProperty("prizes")]
        public ArenaPrizeInfo[] Prizes { get; private set; }

        /// <summary>
        /// 入场券
        /// </summary>
        [JsonProperty("ticket")]
        public ArenaTicketInfo Ticket { get; private set; }

        /// <summary>
        /// 开赛时间
        /// </summary>
        [JsonProperty("openTimeText")]
        public string OpenTimeText { get; private set; }

        /// <summary>
        /// 已报名人数
        /// </summary>
        [JsonProperty("playerNumText")]
        public string PlayerNumText { get; private set; }

        /// <summary>
        /// 进入人数
        /// </summary>
        [JsonProperty("onlineText")]
        public string OnlineText { get; set; }
    }
}
