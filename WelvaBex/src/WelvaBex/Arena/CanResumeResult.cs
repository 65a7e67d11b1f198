/*
 * Response telling whether play can be resumed and for which arena; the JSON key "can" maps to
 * CanResume.
 */
using SoldaRex;
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    /// <summary>
    /// 是否可以继续结果
    /// </summary>
    public sealed class CanResumeResult : Response
    {
        /// <summary>
        /// Json.NET creates the object here and then fills the private setters.
        /// </summary>
        public CanResumeResult() { }

        /// <summary>
        /// 是否可以继续
        /// </summary>
        [JsonProperty("can")]
        public bool CanResume { get; private set; }

        /// <summary>
        /// 竞赛ID
        /// </summary>
        [JsonProperty("arenaId")]
        public int ArenaId { get; private set; }
    }
}
