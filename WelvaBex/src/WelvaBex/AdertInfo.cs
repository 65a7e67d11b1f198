/*
 * Holds one advert entry read from JSON: its AdertType plus value and action strings, which only
 * Json.NET deserialization sets through the private setters.
 */
using Newtonsoft.Json;

namespace WelvaBex
{
    public sealed class AdertInfo
    {
        public AdertInfo() { }

        [JsonProperty("type")]
        public AdertType Type { get; private set; }

        [JsonProperty("value")]
        public string Value { get; private set; }

        [JsonProperty("action")]
        public string Action { get; private set; }


    }
}
