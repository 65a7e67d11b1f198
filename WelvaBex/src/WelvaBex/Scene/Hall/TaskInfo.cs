/*
 * One task read from JSON, holding its rewards (Longdou, money, card), count and num values, and a
 * button type and action.
 */
using Newtonsoft.Json;

namespace WelvaBex.Scene.Hall
{
    public sealed class TaskInfo
    {
        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("text")]
        public string Text { get; private set; }

        /// <summary>
        /// Longdou, Money and Card are kept as separate ints, one for each reward kind.
        /// </summary>
        [JsonProperty("longdou")]
        public int Longdou { get; private set; }

        [JsonProperty("money")]
        public int Money { get; private set; }

        [JsonProperty("card")]
        public int Card { get; private set; }

        /// <summary>
        /// Count and Num come from "count" and "num"; nothing here relates the two.
        /// </summary>
        [JsonProperty("count")]
        public int Count { get; private set; }

        [JsonProperty("num")]
        public int Num { get; private set; }

        /// <summary>
        /// The button type is a raw int, and ButtonAction holds the string from "action".
        /// </summary>
        [JsonProperty("button")]
        public int ButtonType { get; private set; }

        [JsonProperty("action")]
        public string ButtonAction { get; private set; }
    }
}
