/*
 * One row of a ranking board as read from JSON, with each numeric value paired with its display
 * text.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class RankTopsItem
    {
        [JsonProperty("rank")]
        public int Rank { get; private set; }

        [JsonProperty("rankText")]
        public string RankText { get; private set; }

        [JsonProperty("uid")]
        public int Uid { get; private set; }

        [JsonProperty("nickname")]
        public string Nickname { get; private set; }

        [JsonProperty("avatar")]
        public string Avatar { get; private set; }

        /// <summary>
        /// Numeric value for the row; NumText holds the text to show for it.
        /// </summary>
        [JsonProperty("num")]
        public int Num { get; private set; }

        [JsonProperty("numText")]
        public string NumText { get; private set; }
    }
}
