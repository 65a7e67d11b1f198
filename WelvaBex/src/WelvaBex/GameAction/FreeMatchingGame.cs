/*
 * Action that starts free matching. Any game type other than the two recognised values, including
 * null, falls back to GuiLin.
 */
using SoldaRex.GameActions;
using Newtonsoft.Json;

namespace WelvaBex.GameAction {
    public sealed class FreeMatchingGame : ActionBase
    {
        [JsonProperty("gameType")]
        public string GameType { get; private set; }

        public override void Invoke()
        {
            var gameType = GameType;
            if (gameType != "GuiLin" && gameType != "ShuangWang")
                gameType = "GuiLin";
            Scene.Hall.HallBusiness.StartFreeMatching(gameType);
        }
    }
}
