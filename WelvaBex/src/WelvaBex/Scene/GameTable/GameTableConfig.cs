/*
 * Holds a table's rule options. They are read from JSON, where the marks list comes as ints that
 * IntArrayToBoolConverter turns into bools. ToJsonObject writes the options back out with bools as
 * 1 or 0 and enums as ints, overriding some values and adding some keys depending on GameType.
 */
using WelvaBex.Scene.GameTable;

using Newtonsoft.Json;
using System.Linq;
using SoldaRex.NetworkClient;
using SoldaRex.Json;

namespace WelvaBex.Scene.GameTable
{
	public sealed class GameTableConfig
	{
		/// <summary>
		/// Values are set to 1 and 2 so that the int cast in ToJsonObject sends these exact
		/// numbers.
		/// </summary>
		public enum GameWinBySelfType
		{
			AddOneScore=1,
			DoubleScore=2
		}

		[JsonProperty("minPoints")]
		public int                 MinPoints         { get; set; }

		[JsonProperty("pointToScore")]
		public int                 PointToScore      { get; set; }

		[JsonProperty("winBySelfType")]
		public GameWinBySelfType   WinBySelfType     { get; set; }

		/// <summary>
		/// Read as ints into bools; ToJsonObject writes them back out as 1 and 0.
		/// </summary>
		[JsonProperty("marks")]
		[JsonConverter(typeof(IntArrayToBoolConverter))]
		public bool[]              Marks             { get; set; }

		[JsonProperty("fourMark")]
		public bool                FourMark          { get; set; }

        [JsonProperty("specialHu")]
		public bool                SpecialHu          { get; set; }

		[JsonProperty("doubleWinner")]
		public bool                DoubleWinner      { get; set; }

		[JsonProperty("winBySelfOnly")]
		public bool                WinBySelfOnly     { get; set; }

		[JsonProperty("gameType")]
		public GameType            GameType           { get; set; }
		[JsonProperty("p2p")]
		public bool                IsP2p             { get; set; }

		/// <summary>
		/// For GameType.King, minPoints is always 15 and winBySelfType always 2, whatever the
		/// properties hold. A null Marks makes Select throw ArgumentNullException.
		/// </summary>
		public JsonObject ToJsonObject()
		{
			var result = new JsonObject();
			var isKing = GameType == GameType.King;

			result.Add("minPoints", isKing ? 15: MinPoints);
			result.Add("pointToScore", PointToScore);
			result.Add("winBySelfType", isKing ? (int)GameWinBySelfType.DoubleScore : (int)WinBySelfType);
			// Example: Marks [true, false, true] is written as [1, 0, 1].
			result.Add("marks", Marks.Select(x => x ? 1 : 0).ToArray());
			result.Add("doubleWinner", DoubleWinner  ? 1 : 0);
			result.Add("winBySelfOnly", WinBySelfOnly ? 1 : 0);
			result.Add("gameType", (int)GameType);
			result.Add("p2p", IsP2p ? 1 : 0);
			// Only a King table gets a "specialHu" key; for other types it is left out, not
			// written as 0.
			if (isKing)
			result.Add("specialHu", SpecialHu ? 1 : 0);
			// FourMark only counts when at least one mark is set: Marks [false, false] with
			// FourMark true still sends fourMark 0, and so does an empty Marks.
			if (Marks.Any(x => x))
			{
				result.Add("fourMark", FourMark ? 1 : 0);
			}
			else{
			  result.Add("fourMark", 0);
			}
			return result;
		}

	}

}
