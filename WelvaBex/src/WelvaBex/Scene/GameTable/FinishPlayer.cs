/*
 * Per-player result data decoded by Json.NET: scores, pokers, hu details, marks and a set of
 * integer tallies, with pokers read through their custom converters.
 */
using SoldaRex;
using WelvaBex.UI.Pokers;
using Newtonsoft.Json;

namespace WelvaBex.Scene.GameTable
{
    public sealed class FinishPlayer
    {
        [JsonProperty("uid")]
        public int Id { get; private set; }
        
        /// <summary>
        /// NickName, Avatar, Gender and IsMaster carry no JsonProperty attribute and have public
        /// setters, so code can fill them after decoding. Json.NET still binds them by name if the
        /// JSON has matching keys.
        /// </summary>
        public string NickName { get; set; }

        public string Avatar { get; set; }
        
        public Genders Gender { get; set; }
        
        public bool IsMaster { get; set; }
        //本局得分
        [JsonProperty("currScore")]
        public int CurrentScore { get; private set; }

        [JsonProperty("score")]
        public int Score { get; private set; }

        [JsonProperty("fixedPokers")]
        public FixedPoker[] FixedPokers { get; private set; }

        [JsonProperty("poker")]
        [JsonConverter(typeof(PokerJsonConverter))]
        public Poker Poker { get; private set; }

        [JsonProperty("pokers")]
        [JsonConverter(typeof(PokerArrayJsonConverter))]
        public Poker[] Pokers { get; private set; }

        [JsonProperty("fans")]
        public int Fans { get; private set; }

        [JsonProperty("huNum")]
        public int HuNum { get; private set; }

        [JsonProperty("isTouch")]
        public bool IsTouch{ get; private set; }

        [JsonProperty("isGun")]
        public bool IsGun { get; private set; }

        /// <summary>
        /// Arrays stay null when their key is missing from the JSON, so readers must handle null
        /// here and in the other array fields.
        /// </summary>
        [JsonProperty("loseUids")]
        public int[] LoseUids { get; private set; }

        [JsonProperty("huType")]
        public HuType HuType { get; private set; }

        [JsonProperty("huNames")]
        public string[] HuNames { get; private set; }

        [JsonProperty("huPokers")]
        public HuPoker[] HuPokers { get; private set; }

        [JsonProperty("marks")]
        public MarkInfo[] Marks { get; private set; }

        [JsonProperty("maxWin")]
        public int MaxWin { get; private set; }

        /// <summary>
        /// These tallies stay at zero when their keys are absent.
        /// </summary>
        [JsonProperty("winNum")]
        public int WinNum { get; private set; }

        [JsonProperty("loseNum")]
        public int LoseNum { get; private set; }

        [JsonProperty("dpNum")]
        public int DpNum { get; private set; }

        [JsonProperty("zmNum")]
        public int ZmNum { get; private set; }

        [JsonProperty("thNum")]
        public int ThNum { get; private set; }

        [JsonProperty("dhNum")]
        public int DhNum { get; private set; }

        [JsonProperty("phNum")]
        public int PhNum { get; private set; }

        /// <summary>
        /// The key award maps to a property with a different name, so a rename keeps the wire key.
        /// </summary>
        [JsonProperty("award")]
        public string AwardText { get; private set; }
    }
}
