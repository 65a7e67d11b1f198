/*
 * Describes one fixed group of tiles in a player's hand as read from JSON: its owner, id and
 * action type, a single poker and a poker array, each turned into Poker objects by its converter,
 * a hu number, nested poses and a double gang flag.
 */
using System;
using Newtonsoft.Json;
using SoldaRex;
using UnityEngine;
using WelvaBex.UI.Pokers;

namespace WelvaBex.Scene.GameTable
{
    public sealed class FixedPoker
    {
        /// <summary>
        /// Only this property has a private setter; the others can be changed after
        /// deserialization.
        /// </summary>
        [JsonProperty("uid")]
        public int PlayerId { get; private set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("type")]
        public WaitforActionType Type { get; set; }

        /// <summary>
        /// PokerJsonConverter turns the single JSON value into a Poker.
        /// </summary>
        [JsonProperty("poker")]
        [JsonConverter(typeof(PokerJsonConverter))]
        public Poker Poker { get; set; }

        /// <summary>
        /// PokerArrayJsonConverter does the same for each element of the array.
        /// </summary>
        [JsonProperty("pokers")]
        [JsonConverter(typeof(PokerArrayJsonConverter))]
        public Poker[] Pokers { get; set; }

        [JsonProperty("huNum")]
        public int HuNum { get; set; }

        [JsonProperty("pose")]
        public Pose[] Poses { get; set; }

        [JsonProperty("doubleGang")]
        public bool IsDoubleGang { get; set; }
    }
}
