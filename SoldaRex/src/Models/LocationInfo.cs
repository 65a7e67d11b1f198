/*
 * A latitude, longitude and address, read and written by Newtonsoft.Json under the keys lat, lng
 * and address.
 */
using Newtonsoft.Json;

namespace SoldaRex.Models
{
    /// <summary>
    /// 位置信息
    /// </summary>
    public sealed class LocationInfo
    {
        [JsonProperty("lat")]
        public double Lat { get; set; }

        [JsonProperty("lng")]
        public double Lng { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }
    }
}
