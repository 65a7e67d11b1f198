/*
 * Response listing champion entries from the "champions" key.
 */
using WelvaBex.Arena;
using Newtonsoft.Json;

namespace WelvaBex
{
    public sealed class GetChampionResult : SoldaRex.Response
    {
        [JsonProperty("champions")]
        public ChampionInfo[] Champions { get; private set; }
    }
}
