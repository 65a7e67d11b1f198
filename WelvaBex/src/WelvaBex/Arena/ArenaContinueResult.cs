/*
 * Response to ArenaManager.Continue with the arena id and name; OnlineText, unlike the others, has
 * a public setter so callers can overwrite it.
 */
using SoldaRex;
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class ArenaContinueResult : Response
    {
        public ArenaContinueResult() { }

        [JsonProperty("arenaId")]
        public int ArenaId { get; private set; }

        [JsonProperty("name")]
        public string ArenaName { get; private set; }

        [JsonProperty("onlineText")]
        public string OnlineText { get; set; }
    }
}
