/*
 * JSON record of one player's uid and table ready state.
 */
using SoldaRex;
using Newtonsoft.Json;

namespace WelvaBex.Scene.GameTable {
	public sealed class PlayerReadyState {
		[JsonProperty ("uid")]
		public int Uid {
			get; private set;
		}
		[JsonProperty ("readyState")]
		public GameTableReadyState ReadyState {
			get; private set;
		}
	}
}
