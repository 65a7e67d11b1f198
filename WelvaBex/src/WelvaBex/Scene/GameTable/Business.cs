/*
 * Defines the JSON shapes the client reads for game-table updates, plus two Json.NET converters
 * that turn integer card codes into UI.Pokers.Poker objects and back. UpdatePokerPlayer attaches
 * the converters by attribute, so a player's hand and sent cards arrive as arrays of codes and the
 * next and last-sent cards as one code each. Every property has a private setter and a
 * JsonProperty name; Json.NET fills such setters while deserializing, and other code can only read
 * them afterwards. UpdatePokerInfo and UpdateTableInfo carry the same table header fields; the
 * first adds players and pending actions, the second a timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SoldaRex;
using SoldaRex.Models;
using SoldaRex.NetworkClient;
using SoldaRex.UI;
using SoldaRex.PlatformBridge;
using WelvaBex.Scene.Login;
using WelvaBex.Scene.GameTable;
using WelvaBex.Scene.Hall;
using WelvaBex.UI;
using WelvaBex.Arena;

namespace WelvaBex.Scene.GameTable
{
    /// <summary>
    /// Reads a JSON array of integer codes into a Poker[] and writes a Poker[] back as codes. It is
    /// attached through JsonConverter attributes, which Json.NET applies without consulting
    /// CanConvert, so the int[] check does not gate those properties.
    /// </summary>
    public sealed class PokerArrayJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(int[]).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var list = new List<UI.Pokers.Poker>();

            try
            {
                // Each element is one card code. A JSON null array makes codes null, and the Select
                // then throws into the catch below.
                var codes = serializer.Deserialize<int[]>(reader);
                // Order is kept: for [3, 17] the result holds new Poker(3) and then new Poker(17).
                list.AddRange(codes.Select(x => new UI.Pokers.Poker(x)));
            }
            catch (Exception ex)
            {

                UnityEngine.Debug.LogException(ex);
            }

            // The array is returned even after a caught failure, so a bad value does not stop the
            // surrounding deserialization; it is empty when the codes could not be read at all.
            return list.ToArray();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var pokers = value as UI.Pokers.Poker[];
            // A value that is not a Poker[] returns here before any token is written.
            if (pokers == null) return;
            writer.WriteStartArray();
            foreach (var p in pokers)
            {
                writer.WriteValue(p.Code);
            }

            writer.WriteEndArray();
        }
    }

    /// <summary>
    /// Converts a single integer card code to one Poker and back, for the nextPoker and
    /// lastSentPoker fields.
    /// </summary>
    public sealed class PokerJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(int).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null leaves the property null instead of building a Poker; a value such as 17
            // becomes new Poker(17).
            if (reader.Value == null) return null;

            int code = serializer.Deserialize<int>(reader);

            return new UI.Pokers.Poker(code);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A null value writes no token at all.
            if (value != null)
            {
                var card = value as UI.Pokers.Poker;
                writer.WriteValue(card.Code);
            }
        }
    }

    /// <summary>
    /// Ready-state message: takes its common fields from ActionInfoBase and adds the players' ready
    /// states.
    /// </summary>
    public sealed class ReadyInfo : ActionInfoBase
    {
        [JsonProperty("players")]
        public PlayerReadyState[] Players { get; private set; }
    }

    public sealed class UpdatePlayersInfo
    {
        /// <summary>
        /// 牌局Id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; private set; }
        /// <summary>
        /// Per-player profile and status entries for the table named by Id.
        /// </summary>
        [JsonProperty("players")]
        public PlayerUpdateInfo[] Players { get; private set; }
    }

    /// <summary>
    /// One player's profile and status; Gender is read from the JSON "sex" field into the Genders
    /// enum, and Offline and AutoPlay are separate flags.
    /// </summary>
    public sealed class PlayerUpdateInfo
    {
        /// <summary>
        /// 玩家Id
        /// </summary>
        [JsonProperty("uid")]
        public int Id { get; private set; }
        [JsonProperty("avatar")]
        public string Avatar { get; private set; }
        [JsonProperty("nickName")]
        public string NickName { get; private set; }
        [JsonProperty("sex")]
        public SoldaRex.Genders Gender { get; private set; }
        [JsonProperty("offline")]
        public bool Offline { get; private set; }
        [JsonProperty("score")]
        public int Score { get; private set; }
        [JsonProperty("autoPlay")]
        public bool AutoPlay { get; private set; }

    }

    /// <summary>
    /// Full table snapshot: the header fields shared with UpdateTableInfo plus each listed player's
    /// cards and score, the remaining card count and the pending actions.
    /// </summary>
    public sealed class UpdatePokerInfo
    {
        [JsonProperty("id")]
        public string Id { get; private set; }
        /// <summary>
        /// 状态
        /// </summary>
        [JsonProperty("state")]
        public SoldaRex.GameTableState State { get; private set; }
        /// <summary>
        /// 出牌玩家Id
        /// </summary>
        [JsonProperty("playingId")]
        public int PlayingId { get; private set; }
        /// <summary>
        /// 轮次
        /// </summary>
        [JsonProperty("round")]
        public int Round { get; private set; }
        /// <summary>
        /// 剩余时间
        /// </summary>
        [JsonProperty("roundTimeLeft")]
        public int RoundTimeLeft { get; private set; }
        [JsonProperty("players")]
        public UpdatePokerPlayer[] Players { get; private set; }
        [JsonProperty("leftPokerNum")]
        public int LeftPokerNum { get; private set; }
        [JsonProperty("waitforActions")]
        public WaitforAction[] WaitforActions { get; private set; }
        [JsonProperty("waitforActionRound")]
        public int WaitforActionRound { get; private set; }
        [JsonProperty("isWaiting")]
        public bool IsWaiting { get; private set; }
    }

    /// <summary>
    /// Per-player card state; the four card fields go through the converters above, so the JSON
    /// holds plain integer codes while code sees Poker objects.
    /// </summary>
    public sealed class UpdatePokerPlayer
    {
        [JsonProperty("uid")]
        public int Id { get; private set; }

        [JsonProperty("score")]
        public int Score { get; private set; }

        [JsonProperty("pokers")]
        [JsonConverter(typeof(PokerArrayJsonConverter))]
        public UI.Pokers.Poker[] Pokers { get; private set; }

        [JsonProperty("sentPokers")]
        [JsonConverter(typeof(PokerArrayJsonConverter))]
        public UI.Pokers.Poker[] SentPokers { get; private set; }


        [JsonProperty("nextPoker")]
        [JsonConverter(typeof(PokerJsonConverter))]
        public UI.Pokers.Poker NextPoker { get; private set; }

        [JsonProperty("lastSentPoker")]
        [JsonConverter(typeof(PokerJsonConverter))]
        public UI.Pokers.Poker LastSentPoker { get; private set; }

        [JsonProperty("ting")]
        public bool IsTing { get; private set; }
    }

    /// <summary>
    /// Table header without players; Time is parsed by Json.NET's default DateTime handling.
    /// </summary>
    public sealed class UpdateTableInfo
    {
        [JsonProperty("id")]
        public string Id { get; private set; }
        /// <summary>
        /// 状态
        /// </summary>
        [JsonProperty("state")]
        public SoldaRex.GameTableState State { get; private set; }
        /// <summary>
        /// 出牌玩家Id
        /// </summary>
        [JsonProperty("playingId")]
        public int PlayingId { get; private set; }
        /// <summary>
        /// 轮次
        /// </summary>
        [JsonProperty("round")]
        public int Round { get; private set; }
        /// <summary>
        /// 剩余时间
        /// </summary>
        [JsonProperty("roundTimeLeft")]
        public int RoundTimeLeft { get; private set; }
        [JsonProperty("time")]
        public DateTime Time { get; private set; }
    }
}
