/*
 * Arena list settings read from JSON: a title, a name and the ArenaInfo entries; Arenas stays null
 * if the JSON lacks the key.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class ArenaConfig
    {
        public ArenaConfig() { }

        [JsonProperty("title")]
        public string Title { get; private set; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("arenas")]
        public ArenaInfo[] Arenas { get; private set; }
    }
}
