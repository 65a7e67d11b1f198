/*
 * Hall configuration read from JSON, holding the advert list from "advs".
 */
using Newtonsoft.Json;

namespace WelvaBex
{
    public sealed class HallConfig
    {
        [JsonProperty("advs")]
        public AdertInfo[] Adverts { get; private set; }
    }
}
