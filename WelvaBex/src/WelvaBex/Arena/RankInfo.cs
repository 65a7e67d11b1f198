/*
 * Response carrying the ranking boards, one entry per "tops" element.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class RankInfo : SoldaRex.Response
    {
        [JsonProperty("tops")]
        public RankTopsInfo[] Tops { get; set; }
    }
}
