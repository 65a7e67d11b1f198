/*
 * JSON model of a table's initial state that extends InitTableMessageBase with TablePlayer
 * entries. Newtonsoft.Json fills the privately set properties by their JsonProperty names, and
 * BankerPoker and LastSentPoker are read through PokerJsonConverter. It carries the config, the
 * banker id and card, the remaining pile size, pending actions and their round, a waiting flag and
 * an agent avatar.
 */
using WelvaBex.UI.Pokers;
using SoldaRex;
using SoldaRex.GameTable;
using Newtonsoft.Json;

namespace WelvaBex.Scene.GameTable {
	public sealed class InitTableInfo : InitTableMessageBase<TablePlayer> {
		[JsonProperty ("config")]
		public GameTableConfig Config {
			get; private set;
		}
		[JsonProperty ("bankerPoker")]
		[JsonConverter (typeof (PokerJsonConverter))]
		public Poker BankerPoker {
			get; private set;
		}
		[JsonProperty ("lastSentPoker")]
		[JsonConverter (typeof (PokerJsonConverter))]
		public Poker LastSentPoker {
			get; private set;
		}
		[JsonProperty ("leftPokerNum")]
		public int LeftPokerNum {
			get; private set;
		}
		[JsonProperty ("waitforActions")]
		public WaitforAction[] WaitforActions {
			get; private set;
		}
		[JsonProperty ("waitforActionRound")]
		public int WaitforActionRound {
			get; private set;
		}
		[JsonProperty ("isWaiting")]
		public bool IsWaiting {
			get; private set;
		}
		[JsonProperty ("bankerId")]
		public int BankerId {
			get; private set;
		}
		[JsonProperty ("agentAvatar")]
		public string AgentAvatar {
			get; private set;
		}
	}
}
