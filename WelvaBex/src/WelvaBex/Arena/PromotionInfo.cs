/*
 * Holds a promotion notice for one arena: its id, channel and display text, read from JSON.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class PromotionInfo
    {
        [JsonProperty("arenaId")]
        public int ArenaId { get; private set; }

        [JsonProperty("arenaChannel")]
        public string ArenaChannel { get; private set; }

        [JsonProperty("text")]
        public string Text { get; private set; }

    }
}
