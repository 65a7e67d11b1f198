/*
 * Concrete game table, closing the generic base over itself and TablePlayer and adding config,
 * pending actions, their round, tiles left and banker data.
 */
using SoldaRex.NetworkClient;
using WelvaBex.UI.Pokers;
using Newtonsoft.Json;
using SoldaRex;
using SoldaRex.GameTable;

namespace WelvaBex.Scene.GameTable
{
    public sealed class GameTable : GameTableBase<GameTable, TablePlayer>
	{
		public GameTableConfig Config { get; set; }

		/// <summary>
		/// Pending actions; WaitforActionRound holds the round they belong to.
		/// </summary>
		public WaitforAction[] WaitforActions { get; set; }

		public int WaitforActionRound { get; set; }

		public int LeftPokerNum { get; set; }

		public int BankerId { get; set; }

		public Poker BankerPoker { get; set; }

        public string AgentAvatar { get; set; }
	}
}
