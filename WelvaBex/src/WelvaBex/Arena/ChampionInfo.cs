/*
 * Holds one arena champion entry as Newtonsoft.Json reads it from the keys named in the
 * attributes; the private setters leave assignment to the deserializer.
 */
using System;
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class ChampionInfo
    {
        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("arenaId")]
        public int ArenaId { get; private set; }

        [JsonProperty("arenaName")]
        public string ArenaName { get; private set; }

        [JsonProperty("rank")]
        public int Rank { get; private set; }

        /// <summary>
        /// Filled from "uid", a value separate from Id, which comes from "id".
        /// </summary>
        [JsonProperty("uid")]
        public int UserId { get; private set; }

        [JsonProperty("nickName")]
        public string UserNickName { get; private set; }

        [JsonProperty("avatar")]
        public string UserAvatar { get; private set; }

        /// <summary>
        /// Kept as the raw "dateTime" text; nothing here parses it into a date value.
        /// </summary>
        [JsonProperty("dateTime")]
        public string DateTime { get; private set; }
    }
}
