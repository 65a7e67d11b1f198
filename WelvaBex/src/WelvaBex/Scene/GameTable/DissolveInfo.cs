/*
 * A dissolve action holding a title and a content string, both filled by Json.NET.
 */
using Newtonsoft.Json;

namespace WelvaBex.Scene.GameTable
{
    public sealed class DissolveInfo : ActionInfoBase
    {
        [JsonProperty("title")]
        public string Title { get; private set; }
        [JsonProperty("content")]
        public string Content { get; private set; }
    }
}
