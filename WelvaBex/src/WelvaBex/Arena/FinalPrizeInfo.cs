/*
 * Holds the final prize result of one arena as read from JSON, pairing the numeric rank with its
 * display text, the prize name and an explanation.
 */
using System;
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class FinalPrizeInfo 
    {
        [JsonProperty("arenaId")]
        public int ArenaId { get; private set; }

        [JsonProperty("arenaChannel")]
        public string ArenaChannel { get; private set; }

        /// <summary>
        /// Numeric rank; RankText carries the text to show for it.
        /// </summary>
        [JsonProperty("rank")]
        public int Rank { get; private set; }

        [JsonProperty("rankText")]
        public string RankText { get; private set; }

        [JsonProperty("nickNameText")]
        public string NickNameText { get; private set; }

        [JsonProperty("text")]
        public string Text { get; private set; }

        [JsonProperty("prizeName")]
        public string PrizeName { get; private set; }

        [JsonProperty("explain")]
        public string Explain { get; private set; }

        /// <summary>
        /// Read from "dateTimeText", not "dateTime" as in ChampionInfo, and kept as an unparsed
        /// string.
        /// </summary>
        [JsonProperty("dateTimeText")]
        public string DateTime { get; private set; }
    }
}
