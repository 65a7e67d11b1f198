/*
 * One arena entry as listed in ArenaConfig and passed to ArenaManager.OpenRoom; the player count
 * arrives as display text, while "online" maps to OnlineNum as an integer.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class ArenaInfo
    {
        public ArenaInfo() { }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("type")]
        public string Type { get; private set; }

        [JsonProperty("channel")]
        public string Channel { get; private set; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("image")]
        public string Image { get; private set; }

        [JsonProperty("playerNumText")]
        public string PlayerNumText { get; private set; }

        [JsonProperty("online")]
        public int OnlineNum { get; private set; }

        /// <summary>
        /// Exact, case-sensitive comparison of Channel with one fixed channel name; a null Channel
        /// gives false rather than throwing.
        /// </summary>
        public bool IsDingDian()
        {
            return "官方定点赛".Equals(Channel);
        }
    }
}
