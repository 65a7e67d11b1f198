/*
 * Update message for a promotion wait screen, carrying the same tip text and player score shapes
 * that WaitforPromotionInfo holds.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class WaitforPromotionUpdateInfo
    {
        [JsonProperty("arenaId")]
        public int ArenaId { get; private set; }

        [JsonProperty("text")]
        public string TipsText { get; private set; }

        [JsonProperty("scores")]
        public WaitforPromotionPlayerInfo[] Players { get; private set; }
    }
}
