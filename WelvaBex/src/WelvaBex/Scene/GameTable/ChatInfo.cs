/*
 * A chat action decoded by Json.NET into properties with private setters; its chatId and duration
 * values are held as strings, not numbers.
 */
using Newtonsoft.Json;

namespace WelvaBex.Scene.GameTable
{
    public sealed class ChatInfo : ActionInfoBase
    {
        [JsonProperty("uid")]
        public int Uid { get; private set; }

        [JsonProperty("chatType")]
        public string ChatType { get; private set; }

        [JsonProperty("chatId")]
        public string ChatId { get; private set; }

        [JsonProperty("duration")]
        public string Duration { get; private set; }
    }
}
