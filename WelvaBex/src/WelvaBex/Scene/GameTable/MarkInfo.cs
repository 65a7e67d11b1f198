/*
 * JSON pair of a mark code and its count.
 */
using Newtonsoft.Json;

namespace WelvaBex.Scene.GameTable {
	public sealed class MarkInfo {

		[JsonProperty ("code")]
		public int Code {
			get; set;
		}

		[JsonProperty ("num")]
		public int Num {
			get; set;
		}
	}
}
