using Newtonsoft.Json;
using SoldaRex.Models;

namespace SoldaRex.GameTable
{
	/// <summary>
	/// 获取语音OpenId响应
	/// </summary>
	public sealed class VoiceOpenIdActionResult : Response
	{
		/// <summary>
		/// 桌子唯一标识
		/// </summary>
		[JsonProperty("id")]
		public string Id { get; private set; }

		/// <summary>
		/// OpenId
		/// </summary>
		[JsonProperty("openId")]
		public string OpenId { get; private set; }
	}
}
