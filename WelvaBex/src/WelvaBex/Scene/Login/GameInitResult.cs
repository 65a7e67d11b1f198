/*
 * Response to game init, read from JSON. GameSettings.UpdateByInit keeps only NewsVersion and
 * IsShowNews; the guest flag, Beian text, hall version and hall config are left to other readers.
 */
using WelvaBex.Scene.Login;
using Newtonsoft.Json;

namespace WelvaBex.Scene.Login
{
    public sealed class GameInitResult : SoldaRex.Response
    {
        [JsonProperty("noGuest")]
        public bool NoGuest { get; private set; }

        /// <summary>
        /// Read from "beian".
        /// </summary>
        [JsonProperty("beian")]
        public string BeianText { get; private set; }

        [JsonProperty("newsVer")]
        public int NewsVersion { get; private set; }

        [JsonProperty("showNews")]
        public bool IsShowNews { get; private set; }

        /// <summary>
        /// Read from "hallVer"; it is separate from NewsVersion.
        /// </summary>
        [JsonProperty("hallVer")]
        public int HallVersion { get; private set; }

        [JsonProperty("hallConfig")]
        public HallConfig HallConfig { get; private set; }
    }
}
