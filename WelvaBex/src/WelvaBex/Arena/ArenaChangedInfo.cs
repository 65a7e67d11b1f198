/*
 * Payload of the arena count push, which ArenaManager raises as ArenaInfoChanged: an arena id and
 * its online text.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class ArenaChangedInfo
    {
        public ArenaChangedInfo() { }

        [JsonProperty("arenaId")]
        public int ArenaId { get; private set; }

        [JsonProperty("onlineText")]
        public string OnlineText { get; private set; }
    }
}
