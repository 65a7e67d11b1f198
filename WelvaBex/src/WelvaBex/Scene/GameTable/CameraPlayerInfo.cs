/*
 * Holds one player's data decoded by Json.NET from the listed keys, with the pokers array read
 * through PokerArrayJsonConverter.
 */
using SoldaRex;
using WelvaBex.UI.Pokers;
using Newtonsoft.Json;

namespace WelvaBex.Scene.GameTable
{
    public sealed class CameraPlayerInfo
    {
        [JsonProperty("uid")]
        public int Id { get; private set; }

        /// <summary>
        /// Only Score has a public setter, so it alone can be changed after decoding.
        /// </summary>
        [JsonProperty("score")]
        public int Score { get; set; }

        [JsonProperty("nickName")]
        public string NickName { get; private set; }

        [JsonProperty("avatar")]
        public string Avatar { get; private set; }

        [JsonProperty("sex")]
        public Genders Gender { get; private set; }

        [JsonProperty("pokers")]
        [JsonConverter(typeof(PokerArrayJsonConverter))]
        public Poker[] Pokers { get; private set; }
    }
}
