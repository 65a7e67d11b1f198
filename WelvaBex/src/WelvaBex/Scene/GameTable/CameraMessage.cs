/*
 * Carries one message decoded by Json.NET, whose JsonProperty attributes let it fill the private
 * setters from the listed keys. Single pokers and poker arrays go through their own converters,
 * and the finish fields reuse FinishPlayer.
 */
using SoldaRex;
using WelvaBex.UI.Pokers;
using Newtonsoft.Json;
using System;

namespace WelvaBex.Scene.GameTable
{
    public sealed class CameraMessage
    {
        [JsonProperty("action")]
        public CameraForAction Action { get; private set; }

        [JsonProperty("uid")]
        public int Id { get; private set; }

        [JsonProperty("type")]
        public WaitforActionType Type { get; private set; }
  
        [JsonProperty("poker")]
        [JsonConverter(typeof(PokerJsonConverter))]
        public Poker Poker { get; private set; }

        [JsonProperty("pokers")]
        [JsonConverter(typeof(PokerArrayJsonConverter))]
        public Poker[] Pokers { get; private set; }

        [JsonProperty("huNum")]
        public int HuNum { get; private set; }

        [JsonProperty("fixedPokersId")]
        public int FixedPokersId { get; private set; }

        [JsonProperty("doubleGang")]
        public bool DoubleGang { get; private set; }

        [JsonProperty("pose")]
        public Pose[] Pose { get; private set; }

        /// <summary>
        /// The JSON key differs from the property name, so renaming the property leaves the wire
        /// key unchanged. Keys absent from the message leave arrays null and numbers at zero.
        /// </summary>
        [JsonProperty("finishWinnerIds")]
        public int[] WinnerIds { get; private set; }

        [JsonProperty("finishLeftPokers")]
        public int[] FinishLeftPokers { get; private set; }

        [JsonProperty("finishPlayers")]
        public FinishPlayer[] Players { get; private set; }
    }
}
