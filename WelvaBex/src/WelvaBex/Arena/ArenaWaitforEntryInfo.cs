/*
 * Payload of the waiting-for-entry push that ArenaManager raises as ArenaWaitforEntry, holding the
 * arena id and the text to show while waiting.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    /// <summary>
    /// 等待进场
    /// </summary>
    public sealed class ArenaWaitforEntryInfo
    {
        /// <summary>
        /// Json.NET creates the object through this constructor.
        /// </summary>
        public ArenaWaitforEntryInfo() { }

        /// <summary>
        /// 赛事ID
        /// </summary>
        [JsonProperty("arenaId")]
        public int ArenaId { get; private set; }

        /// <summary>
        /// 等待中文本
        /// </summary>
        [JsonProperty("text")]
        public string WaitingText { get; private set; }
    }
}
