/*
 * Response listing other games from "games".
 */
using Newtonsoft.Json;

namespace WelvaBex.Scene.Hall
{
    public sealed class GetMoreGamesResult : SoldaRex.Response
    {
        [JsonProperty("games")]
        public MoreGameInfo[] Games { get; private set; }
    }
}
