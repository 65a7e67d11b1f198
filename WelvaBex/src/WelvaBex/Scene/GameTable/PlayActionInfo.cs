/*
 * Action message adding the fixed card group and remaining pile count to ActionInfoBase.
 */
using WelvaBex.UI.Pokers;
using SoldaRex;
using Newtonsoft.Json;

namespace WelvaBex.Scene.GameTable {
	public sealed class PlayActionInfo : ActionInfoBase {
		[JsonProperty ("fixedPoker")]
		public FixedPoker FixedPokers {
			get; private set;
		}
		[JsonProperty ("leftPokerNum")]
		public int LeftPokerNum {
			get; private set;
		}
	}
}
