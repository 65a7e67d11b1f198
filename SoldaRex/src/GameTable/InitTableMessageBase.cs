using System;
using Newtonsoft.Json;
using SoldaRex.Models;

namespace SoldaRex.GameTable
{
	/// <summary>
	/// 游戏根基结构类型
	/// </summary>
	/// <typeparam name="TP"></typeparam>
	public class InitTableMessageBase<TP>
	{
		/// <summary>
		/// 唯一Id
		/// </summary>
		[JsonProperty("uuid")]
		public string UniqueId { get; private set; }

		/// <summary>
		/// 桌子Id
		/// </summary>
		[JsonProperty("id")]
		public string Id { get; private set; }

		/// <summary>
		/// 游戏桌名称
		/// </summary>
		[JsonProperty("name")]
		public string Name { get; private set; }

		/// <summary>
		/// 表类型
		/// </summary>
		[JsonProperty("type")]
		public GameTableType Type { get; private set; }

		/// <summary>
		/// 表标题
		/// </summary>
		[JsonProperty("title")]
		public string Title { get; private set; }

		/// <summary>
		/// 房主ID
		/// </summary>
		[JsonProperty("uid")]
		public int MasterId { get; private set; }

		/// <summary>
		/// 当前局数
		/// </summary>
		[JsonProperty("step")]
		public int Step { get; private set; }

		/// <summary>
		/// 共N局
		/// </summary>
		[JsonProperty("maxStep")]
		public int MaxStep { get; private set; }

		/// <summary>
		/// 座位
		/// </summary>
		[JsonProperty("seats")]
		public int[] Seats { get; private set; }

		/// <summary>
		/// 游戏桌状态
		/// </summary>
		[JsonProperty("state")]
		public GameTableState State { get; private set; }

		/// <summary>
		/// 当前执行玩家ID
		/// </summary>
		[JsonProperty("playingId")]
		public int PlayingId { get; private set; }

		/// <summary>
		/// 当前回合
		/// </summary>
		[JsonProperty("round")]
		public int Round { get; private set; }

		/// <summary>
		/// 倒计时结束时间
		/// </summary>
		[JsonProperty("roundTimeout")]
		public int RoundTimeout { get; private set; }

		/// <summary>
		/// 倒计时
		/// </summary>
		[JsonProperty("roundTimeLeft")]
		public int RoundTimeLeft { get; private set; }

		/// <summary>
		/// 时间
		/// </summary>
		[JsonProperty("time")]
		public DateTime Time { get; private set; }

		/// <summary>
		/// 玩家列表
		/// </summary>
		[JsonProperty("players")]
		public TP[] Players { get; private set; }
	}
}
