/*
 * Response describing a seller arena's state and where to join it: the arena, table and room ids
 * and the name.
 */
using SoldaRex;
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class SellerArenaDetail : Response
	{
		[JsonProperty("state")]
		public ArenaState State { get; set; }
		/// <summary>
		/// A string here, while the other arena types in this folder hold ArenaId as int.
		/// </summary>
		[JsonProperty("arenaId")]
		public string ArenaId { get; set; }
		[JsonProperty("tableId")]
		public string TableId { get; set; }
		[JsonProperty("roomId")]
		public string RoomId { get; set; }
		[JsonProperty("arenaName")]
		public string ArenaName { get; set; }
	}
}
