/*
 * Holds a poker, a poker array and a huNum value decoded by Json.NET, with both poker fields read
 * through their custom converters.
 */
using WelvaBex.UI.Pokers;
using Newtonsoft.Json;

namespace WelvaBex.Scene.GameTable
{
    public sealed class CameraPose
    {
        [JsonProperty("poker")]
        [JsonConverter(typeof(PokerJsonConverter))]
        public Poker Poker { get; private set; }

        [JsonProperty("pokers")]
        [JsonConverter(typeof(PokerArrayJsonConverter))]
        public Poker[] Pokers { get; private set; }

        [JsonProperty("huNum")]
        public int HuNum { get; private set; }
    }
}
