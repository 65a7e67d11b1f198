/*
 * JSON model of a winning group: a type code, its HuNum, and cards read by
 * PokerArrayJsonConverter.
 */
using System;
using WelvaBex.UI.Pokers;
using SoldaRex;
using Newtonsoft.Json;

namespace WelvaBex.Scene.GameTable {
	public sealed class HuPoker {
		[JsonProperty("type")]
		public int Type {
			get; private set;
		}
		[JsonProperty("huNum")]
		public int HuNum {
			get; private set;
		}
		[JsonProperty("pokers")]
		[JsonConverter (typeof (PokerArrayJsonConverter))]
		public Poker[] Pokers {
			get; private set;
		}
	}
}
