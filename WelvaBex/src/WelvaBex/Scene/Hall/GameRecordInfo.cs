/*
 * Holds one game record as read from JSON: record, camera and table ids, a step count, the player
 * id, title, time text and a per-player score list. The nested PlayerInfo type holds each player's
 * entry in that list.
 */
using Newtonsoft.Json;

namespace WelvaBex.Scene.Hall
{
    public sealed class GameRecordInfo
    {
        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("cameraId")]
        public string CameraId { get; private set; }

        [JsonProperty("tableId")]
        public string TableId { get; private set; }

        [JsonProperty("step")]
        public int Step { get; private set; }

        /// <summary>
        /// Read from "uid".
        /// </summary>
        [JsonProperty("uid")]
        public int PlayerId { get; private set; }

        [JsonProperty("title")]
        public string Title { get; private set; }

        [JsonProperty("time")]
        public string Time { get; private set; }

        [JsonProperty("players")]
        public PlayerInfo[] Players { get; private set; }

        /// <summary>
        /// One player's line in a record: id, nickname, score, running total and win type.
        /// </summary>
        public sealed class PlayerInfo
        {
            [JsonProperty("uid")]
            public int Id { get; private set; }

            [JsonProperty("nickName")]
            public string NickName { get; private set; }

            /// <summary>
            /// Score maps "score" and Total maps "total"; both are kept as the server sends them.
            /// </summary>
            [JsonProperty("score")]
            public int Score { get; private set; }

            [JsonProperty("total")]
            public int Total { get; private set; }

            /// <summary>
            /// Kept as the raw int from JSON, with no enum mapping here.
            /// </summary>
            [JsonProperty("winType")]
            public int WinType { get; private set; }
        }
    }
}
