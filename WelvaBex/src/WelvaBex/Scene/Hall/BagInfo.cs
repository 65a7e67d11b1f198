/*
 * One bag item read from JSON: id, type, name, text, image address and expiry text.
 */
using System;
using Newtonsoft.Json;

namespace WelvaBex.Scene.Hall
{
    public sealed class BagInfo
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Type alone has a private setter; the other fields can be changed after deserialization.
        /// </summary>
        [JsonProperty("type")]
        public int Type { get; private set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("image")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Kept as raw text; nothing here parses it.
        /// </summary>
        [JsonProperty("expires")]
        public string Expires { get; set; }
    }
}
