/*
 * End-of-round data decoded by Json.NET. Every property except Over has a public setter, so
 * callers can replace the banker, winners, left pokers or players after decoding.
 */
using SoldaRex;
using WelvaBex.UI.Pokers;
using Newtonsoft.Json;

namespace WelvaBex.Scene.GameTable
{
    public sealed class FinishInfo : ActionInfoBase
    {
        [JsonProperty("bankerId")]
        public int BankerId { get; set; }

        [JsonProperty("winnerIds")]
        public int[] WinnerIds { get; set; }

        [JsonProperty("over")]
        public bool Over { get; private set; }

        [JsonProperty("leftPokers")]
        public int[] LeftPokers { get; set; }

        [JsonProperty("players")]
        public FinishPlayer[] Players { get; set; }
    }
}
