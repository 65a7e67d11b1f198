/*
 * Response listing arena configurations, plus one value the client sets itself.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class GetArenaResult : SoldaRex.Response
    {
        [JsonProperty("arenaInfos")]
        public ArenaConfig[] Configs { get; private set; }

        /// <summary>
        /// JsonIgnore keeps this out of deserialization, so it stays 0 until a caller assigns it.
        /// </summary>
        [JsonIgnore]
        public int ResumeArenaId { get; set; }
    }
}
