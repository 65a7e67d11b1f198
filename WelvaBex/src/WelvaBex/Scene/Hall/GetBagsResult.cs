/*
 * Response listing bag items from "bags".
 */
using Newtonsoft.Json;

namespace WelvaBex.Scene.Hall
{
    public sealed class GetBagsResult : SoldaRex.Response
    {
        [JsonProperty("bags")]
        public BagInfo[] Bags { get; private set; }
    }
}
