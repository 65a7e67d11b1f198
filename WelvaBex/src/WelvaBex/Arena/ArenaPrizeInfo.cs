using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    /// <summary>
    /// 竞赛奖励
    /// </summary>
    public sealed class ArenaPrizeInfo
    {
        /// <summary>
        /// RankName is display text, not a number, so there is no numeric rank to sort prizes by.
        /// </summary>
        public ArenaPrizeInfo() { }

        /// <summary>
        /// 名次
        /// </summary>
        [JsonProperty("rankName")]
        public string RankName { get; private set; }

        /// <summary>
        /// 奖励
        /// </summary>
        [JsonProperty("prizeName")]
        public string PrizeName { get; private set; }
    }
}
