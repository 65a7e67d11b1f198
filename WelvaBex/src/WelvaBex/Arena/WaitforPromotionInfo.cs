/*
 * Holds the wait-for-promotion screen data of one arena: score and wait text, round number, the
 * players' scores and progress text.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class WaitforPromotionInfo
    {
        [JsonProperty("arenaId")]
        public int ArenaId { get; private set; }

        [JsonProperty("arenaChannel")]
        public string ArenaChannel { get; private set; }

        [JsonProperty("arenaScoreText")]
        public string ScoreText { get; private set; }

        /// <summary>
        /// Maps from "text"; unlike most properties here it has a public setter, so callers can
        /// replace it after deserialization.
        /// </summary>
        [JsonProperty("text")]
        public string TipsText { get; set; }

        [JsonProperty("waitRankText")]
        public string WaitforRankingText { get; private set; }

        [JsonProperty("round")]
        public int Round { get; private set; }

        /// <summary>
        /// Public setter as well, so the player list can be swapped after reading.
        /// </summary>
        [JsonProperty("scores")]
        public WaitforPromotionPlayerInfo[] Players { get; set; }

        [JsonProperty("progressText")]
        public string ProgressText { get; private set; }
    }
}
