/*
 * Response with an overall score and the list of game records.
 */
using Newtonsoft.Json;

namespace WelvaBex.Scene.Hall
{
    public sealed class GetGameRecordResult : SoldaRex.Response
    {
        [JsonProperty("totalScore")]
        public int TotalScore { get; private set; }

        /// <summary>
        /// Read from "results".
        /// </summary>
        [JsonProperty("results")]
        public GameRecordInfo[] Records { get; private set; }
    }
}
