/*
 * Describes a tile pose as a single poker, a poker array, a hu number and nested child poses, read
 * through the poker converters. ToJsonObject writes it back out, recursing into the children.
 */
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using SoldaRex;
using WelvaBex.UI.Pokers;
using SoldaRex.NetworkClient;

namespace WelvaBex.Scene.GameTable
{
    public sealed class Pose 
    {
        [JsonProperty("poker")]
        [JsonConverter(typeof(PokerJsonConverter))]
        public Poker Poker { get; private set; }

        [JsonProperty("pokers")]
        [JsonConverter(typeof(PokerArrayJsonConverter))]
        public Poker[] Pokers { get; private set; }

        [JsonProperty("huNum")]
        public int HuNum { get; private set; }

        [JsonProperty("pose")]
        public Pose[] Poses { get; private set; }

        /// <summary>
        /// Each key is written only when its value is not null. Tiles are written as their Code
        /// values, and each child pose calls ToJsonObject in turn.
        /// </summary>
        public JsonObject ToJsonObject()
        {
            var json = new JsonObject();
            if (this.Poker != null)
            {
                json.Add("poker", this.Poker.Code);
            }
            if (this.Pokers != null)
            {
                // Pokers [a, b] becomes an array of a.Code and b.Code.
                json.Add("pokers", this.Pokers.Select(x => x.Code).ToArray());
            }
            if (this.Poses != null)
            {
                json.Add("pose", this.Poses.Select(x => x.ToJsonObject()).ToArray());
            }
            return json;
        }
    }
}
