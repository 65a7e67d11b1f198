/*
 * One ranking board: its name, the listed rows and the current user's own row.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class RankTopsInfo
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("ranks")]
        public RankTopsItem[] Ranks { get; set; }

        /// <summary>
        /// A single item from "myRank", separate from the Ranks array.
        /// </summary>
        [JsonProperty("myRank")]
        public RankTopsItem MyRanks { get; set; }
    }
}
