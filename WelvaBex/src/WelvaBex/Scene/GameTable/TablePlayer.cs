/*
 * Player state at a game table on top of TablePlayerBase: hand, discards, next and last sent tile,
 * fixed groups and ting flag, each read from JSON.
 */
using Newtonsoft.Json;

using SoldaRex;
using UnityEngine;
using SoldaRex.Models;
using WelvaBex.UI.Pokers;
using SoldaRex.GameTable;

namespace WelvaBex.Scene.GameTable
{
    public sealed class TablePlayer : TablePlayerBase
	{
		/// <summary>
		/// Both poker arrays use PokerArrayJsonConverter, and the single pokers below use
		/// PokerJsonConverter.
		/// </summary>
		[JsonProperty("pokers")]
		[JsonConverter(typeof(PokerArrayJsonConverter))]
		public Poker[] Pokers { get; set; }

		[JsonProperty("sentPokers")]
		[JsonConverter(typeof(PokerArrayJsonConverter))]
		public Poker[] SentPokers { get; set; }

		[JsonProperty("nextPoker")]
		[JsonConverter(typeof(PokerJsonConverter))]
		public Poker NextPoker { get; set; }

		[JsonProperty("lastSentPoker")]
		[JsonConverter(typeof(PokerJsonConverter))]
		public Poker LastSentPoker { get; set; }

		/// <summary>
		/// Each element is a FixedPoker with its own nested poses.
		/// </summary>
		[JsonProperty("fixedPokers")]
		public FixedPoker[] FixedPokers { get; set; }

		/// <summary>
		/// Read from "ting".
		/// </summary>
		[JsonProperty("ting")]
		public bool IsTing { get; set; }


	}
}
