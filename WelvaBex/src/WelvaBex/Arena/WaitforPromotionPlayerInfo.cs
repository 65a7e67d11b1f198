/*
 * One player's entry in a promotion wait list, read from JSON.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class WaitforPromotionPlayerInfo
    {
        /// <summary>
        /// Read from "uid".
        /// </summary>
        [JsonProperty("uid")]
        public int Id { get; private set; }

        [JsonProperty("nickName")]
        public string NickName { get; private set; }

        [JsonProperty("avatar")]
        public string Avatar { get; private set; }

        [JsonProperty("score")]
        public int Score { get; private set; }

        /// <summary>
        /// Read from "tableRank", the player's rank at the table.
        /// </summary>
        [JsonProperty("tableRank")]
        public int Rank { get; private set; }
    }
}
