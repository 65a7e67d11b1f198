/*
 * Payment response with a URL and a context string array; Channel is set by the client.
 */
using Newtonsoft.Json;
using SoldaRex;

namespace WelvaBex.Scene.Hall
{
    public sealed class PayResult : SoldaRex.Response
    {
        [JsonProperty("url")]
        public string Url { get; private set; }

        [JsonProperty("context")]
        public string[] Context { get; private set; }

        /// <summary>
        /// JsonIgnore keeps this out of the payload, so it holds its default until a caller sets
        /// it.
        /// </summary>
        [JsonIgnore]
        public PaymentChannel Channel { get; set; }
    }
}
