/*
 * Player profile filled by Newtonsoft.Json from server JSON; the JsonProperty attributes name the
 * wire keys and let it use the private setters, so other code can only read the values.
 */
using Newtonsoft.Json;

namespace SoldaRex.Models
{
    /// <summary>
    /// 玩家信息
    /// </summary>
    public sealed class PlayerInfo
    {
        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("nickName")]
        public string NickName { get; private set; }

        [JsonProperty("avatar")]
        public string Avatar { get; private set; }

        /// <summary>
        /// Numbers convert to Genders, 1 to Male and 2 to Female; other numbers still convert
        /// without an error.
        /// </summary>
        [JsonProperty("sex")]
        public Genders Gender { get; private set; }

        [JsonProperty("money")]
        public int Money { get; private set; }

        [JsonProperty("cards")]
        public int Cards { get; private set; }

        [JsonProperty("longdou")]
        public int Longdou { get; private set; }

        [JsonProperty("ticket")]
        public int Ticket { get; private set; }

        [JsonProperty("phone")]
        public string Phone { get; private set; }

        [JsonProperty("realName")]
        public string RealName { get; private set; }

        [JsonProperty("idcardNo")]
        public string IdCardNo { get; private set; }
    }
}
