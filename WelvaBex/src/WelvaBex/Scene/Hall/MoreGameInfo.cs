/*
 * One other-game entry: name, image address, text and link.
 */
using Newtonsoft.Json;

namespace WelvaBex.Scene.Hall
{
    public sealed class MoreGameInfo
    {
        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("image")]
        public string ImageUrl { get; private set; }

        [JsonProperty("text")]
        public string Text { get; private set; }

        [JsonProperty("url")]
        public string Url { get; private set; }
    }
}
