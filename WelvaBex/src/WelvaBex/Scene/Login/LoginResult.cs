/*
 * Login response read from JSON. GameSettings.UpdateByLogin copies every field from VoiceAppId
 * through ShareInfo; Token and Player are not copied there. All setters are private, so values
 * come only from deserialization.
 */
using SoldaRex.Models;
using WelvaBex.Scene.Hall;
using WelvaBex.Scene.Login;
using Newtonsoft.Json;

namespace WelvaBex.Scene.Login
{
    public sealed class LoginResult : SoldaRex.Response
    {
        [JsonProperty("token")]
        public string Token { get; private set; }

        [JsonProperty("player")]
        public PlayerInfo Player { get; private set; }

        /// <summary>
        /// Voice id and key come from "voiceId" and "voiceKey".
        /// </summary>
        [JsonProperty("voiceId")]
        public string VoiceAppId { get; private set; }

        [JsonProperty("voiceKey")]
        public string VoiceAppKey { get; private set; }

        [JsonProperty("notice")]
        public string Notice { get; private set; }

        [JsonProperty("cardPrice")]
        public int CardPrice { get; private set; }

        /// <summary>
        /// Arrays of CardConfig and LongdouConfig, stored into GameSettings as the same instances.
        /// </summary>
        [JsonProperty("cardConfig")]
        public CardConfig[] CardConfigs { get; private set; }

        [JsonProperty("longdouConfig")]
        public LongdouConfig[] LongdouConfigs { get; private set; }

        [JsonProperty("rechargeConfig")]
        public RechargeConfig RechargeConfig { get; private set; }

		/// <summary>
		/// Read from "share".
		/// </summary>
		[JsonProperty("share")]
		public ShareInfo ShareInfo { get; private set; }
	}
}
