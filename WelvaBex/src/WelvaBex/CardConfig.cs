/*
 * One card option as read from JSON: a type string, a round count and a cost.
 */
using Newtonsoft.Json;

namespace WelvaBex
{
    public sealed class CardConfig
    {
        [JsonProperty("type")]
        public string Type { get; private set; }

        [JsonProperty("round")]
        public int Round { get; private set; }

        [JsonProperty("cost")]
        public int Cost { get; private set; }  
    }
}
