/*
 * One action offered to a player, read from JSON: a type, the poker or pokers it involves, any
 * poses and a hu name.
 */
using SoldaRex;
using WelvaBex.UI.Pokers;
using Newtonsoft.Json;
using System;

namespace WelvaBex.Scene.GameTable
{
    public sealed class WaitforAction
    {
        [JsonProperty("type")]
        public WaitforActionType Type { get; private set; }

        /// <summary>
        /// The poker fields are read through the same converters that FixedPoker and Pose use.
        /// </summary>
        [JsonProperty("poker")]
        [JsonConverter(typeof(PokerJsonConverter))]
        public Poker Poker { get; private set; }

        [JsonProperty("pokers")]
        [JsonConverter(typeof(PokerArrayJsonConverter))]
        public Poker[] Pokers { get; private set; }

        [JsonProperty("pose")]
        public Pose[] Poses { get; private set; }

        [JsonProperty("huName")]
        public string HuName { get; private set; }
    }
}
