/*
 * Data models filled from JSON through Newtonsoft.Json attributes. ActionInfoBase carries only an
 * id. CameraInfo describes a table's step progress, banker, wild card, seat layout, players,
 * messages and game type. Properties with private setters are filled by the serializer through
 * their JsonProperty names.
 */
using WelvaBex.Scene.GameTable;
using WelvaBex.UI.Pokers;
using Newtonsoft.Json;

namespace WelvaBex.Scene.GameTable
{
    public class ActionInfoBase
    {
        public ActionInfoBase()
        {
        }

        [JsonProperty("id")]
        public string Id { get; private set; }
    }

    /// <summary>
    /// Sealed, with private setters on most fields; only BankerPoker, Seats, Players and GameType
    /// can be set from code. BankerPoker is read through PokerJsonConverter instead of default
    /// conversion.
    /// </summary>
    public sealed class CameraInfo
    {
        public CameraInfo()
        {
        }

        [JsonProperty("tableId")]
        public string TableId { get; private set; }
        [JsonProperty("title")]
        public string Title { get; private set; }
        [JsonProperty("uid")]
        public int Uid { get; private set; }
        /// <summary>
        /// 当前第几步
        /// </summary>
        [JsonProperty("step")]
        public int Step { get; private set; }
        /// <summary>
        /// 共几步
        /// </summary>
        [JsonProperty("maxStep")]
        public int MaxStep { get; private set; }
        /// <summary>
        /// 庄家
        /// </summary>
        [JsonProperty("bankerId")]
        public int BankerId { get; private set; }
        /// <summary>
        /// 癞子牌
        /// </summary>
        [JsonProperty("bankerPoker")]
        [JsonConverter(typeof(PokerJsonConverter))]
        public Poker BankerPoker { get; set; }
        /// <summary>
        /// 牌局种出现的玩家Id（为-1时表示不会生成人物）
        /// </summary>
        [JsonProperty("seats")]
        public int[] Seats { get; set; }

        //出现的玩家
        [JsonProperty("players")]
        public CameraPlayerInfo[] Players { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        [JsonProperty("messages")]
        public CameraMessage[] Messages { get; private set; }

        [JsonProperty("gameType")]
        public GameType GameType { get; set; }
    }
}
