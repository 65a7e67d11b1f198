/*
 * Response from entering a table, giving its id from "tableId" and its title from "tableTitle".
 */
using Newtonsoft.Json;

namespace WelvaBex.Scene.Hall
{
    public sealed class EnterTableResult : SoldaRex.Response
    {
        [JsonProperty("tableId")]
        public string Id { get; private set; }

        [JsonProperty("tableTitle")]
        public string Title { get; private set; }
    }
}
