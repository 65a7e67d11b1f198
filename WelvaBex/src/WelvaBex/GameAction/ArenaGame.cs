/*
 * Deserialised action that opens the arena screen, passing the arena type and id when at least one
 * is set and null otherwise.
 */
using SoldaRex;
using SoldaRex.GameActions;
using Newtonsoft.Json;

namespace WelvaBex.GameAction {
    public sealed class ArenaGame : ActionBase
    {
        [JsonProperty("arenaType")]
        public string ArenaType { get; private set; }

        [JsonProperty("arenaId")]
        public int ArenaId { get; private set; }

        public override void Invoke()
        {
	        Arena.OpenArenaParamInfo info = null;
	        // A blank type with ArenaId 0 sends null, while ArenaId 5 alone still builds info with
	        // the blank Type.
	        if (!DataValidator.IsNullOrBlank(ArenaType) || ArenaId > 0)
	        {
		        info = new Arena.OpenArenaParamInfo()
		        {
					Type = ArenaType,
					ArenaId = ArenaId
		        };
	        }
	        Arena.ArenaManager.Open(info);
        }
    }
}
