/*
 * One news entry: title, image address and an action string.
 */
using System;
using Newtonsoft.Json;

namespace WelvaBex.Scene.Hall
{
    public sealed class NewsInfo
    {
        [JsonProperty("title")]
        public string Title { get; private set; }

        [JsonProperty("image")]
        public string ImageUrl { get; private set; }

        [JsonProperty("action")]
        public string Action { get; private set; }
    }
}
