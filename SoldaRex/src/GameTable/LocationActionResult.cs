using Newtonsoft.Json;
using SoldaRex.Models;


namespace SoldaRex.GameTable
{
	/// <summary>
	/// 获取玩家地理位置响应结果
	/// </summary>
	public sealed class LocationActionResult : Response
	{
		/// <summary>
		/// 房间ID
		/// </summary>
		[JsonProperty("id")]
		public string Id { get; private set; }

		/// <summary>
		/// 玩家列表
		/// </summary>
		[JsonProperty("players")]
		public PlayerInfo[] Players { get; private set; }

		/// <summary>
		/// 包含地理位置的玩家列表
		/// </summary>
		public sealed class PlayerInfo
		{
			/// <summary>
			/// 玩家Id
			/// </summary>
			[JsonProperty("uid")]
			public int Id { get; private set; }

			/// <summary>
			/// 玩家昵称
			/// </summary>
			[JsonProperty("nickName")]
			public string NickName { get; set; }

			/// <summary>
			/// 玩家头像
			/// </summary>
			[JsonProperty("avatar")]
			public string Avatar { get; set; }

			/// <summary>
			/// 玩家地理位置
			/// </summary>
			[JsonProperty("location")]
			public LocationInfo Location { get; private set; }
		}
	}
}
