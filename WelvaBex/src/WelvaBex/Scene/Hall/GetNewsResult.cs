/*
 * Response holding news entries, either deserialized or built in code.
 */
using Newtonsoft.Json;

namespace WelvaBex.Scene.Hall
{
    public sealed class GetNewsResult : SoldaRex.Response
    {
        /// <summary>
        /// Parameterless constructor for the deserializer.
        /// </summary>
        public GetNewsResult()
        { }

        /// <summary>
        /// Lets code build a result from entries it already holds; the array is stored as given.
        /// </summary>
        public GetNewsResult(NewsInfo[] news)
        {
            News = news;
        }

        [JsonProperty("news")]
        public NewsInfo[] News { get; private set; }
    }
}
