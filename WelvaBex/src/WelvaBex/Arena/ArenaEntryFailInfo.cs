/*
 * Payload of the join-table error push that ArenaManager raises as ArenaEntryFail; the JSON key
 * "text" maps to ErrorMessage, and TableId is a string.
 */
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class ArenaEntryFailInfo
    {
        public ArenaEntryFailInfo() { }

        [JsonProperty("arenaId")]
        public int ArenaId { get; private set; }

        [JsonProperty("text")]
        public string ErrorMessage { get; private set; }

        [JsonProperty("tableId")]
        public string TableId { get; private set; }
    }
}
