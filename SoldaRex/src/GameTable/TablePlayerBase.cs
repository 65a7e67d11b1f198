using Newtonsoft.Json;
using SoldaRex.Models;

namespace SoldaRex.GameTable
{
	/// <summary>
	/// 游戏桌玩家基类（可派生）
	/// </summary>
	public class TablePlayerBase
	{
		/// <summary>
		/// 玩家Id
		/// </summary>
		[JsonProperty("uid")]
		public virtual int Id { get; set; }

		/// <summary>
		/// 玩家头像
		/// </summary>
		[JsonProperty("avatar")]
		public virtual string Avatar { get; set; }

		/// <summary>
		/// 玩家昵称
		/// </summary>
		[JsonProperty("nickName")]
		public virtual string NickName { get; set; }

		/// <summary>
		/// 性别
		/// </summary>
		[JsonProperty("sex")]
		public virtual Genders Gender { get; set; }

		/// <summary>
		/// 玩家准备状态
		/// </summary>
		[JsonProperty("readyState")]
		public virtual GameTableReadyState ReadyState { get; set; }

		/// <summary>
		/// 是否掉线
		/// </summary>
		[JsonProperty("offline")]
		public virtual bool Offline { get; set; }

		/// <summary>
		/// 剩余牌数
		/// </summary>
		[JsonProperty("leftPokerNum")]
		public virtual int LeftPokerNum { get; set; }

		/// <summary>
		/// 此局分数
		/// </summary>
		[JsonProperty("score")]
		public virtual int Score { get; set; }

		/// <summary>
		/// 玩家地理位置
		/// </summary>
		[JsonProperty("location")]
		public virtual LocationInfo Location { get; set; }

		/// <summary>
		/// 玩家是否处于托管状态
		/// </summary>
		[JsonProperty("autoPlay")]
		public virtual bool AutoPlay { get; set; }
	}
}
