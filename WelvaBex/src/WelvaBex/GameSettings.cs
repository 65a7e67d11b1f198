/*
 * Holds client-wide settings filled in two steps: UpdateByInit copies the news flags from
 * GameInitResult, and UpdateByLogin copies voice credentials, notice, card price and config arrays
 * from LoginResult. Each property keeps its default (0, false or null) until the method that sets
 * it has run. The private setters mean nothing else in this class changes these values.
 */
using SoldaRex.Models;
using WelvaBex.Scene.Login;

namespace WelvaBex
{
    public sealed class GameSettings
    {

        public int NewsVersion { get; private set; }

        public bool IsShowNews { get; private set; }

        public string VoiceAppId { get; private set; }

        public string VoiceAppKey { get; private set; }

        public string Notice { get; private set; }

        public int CardPrice { get; private set; }

        public CardConfig[] CardConfigs { get; private set; }

        public LongdouConfig[] LongdouConfigs { get; private set; }

        public RechargeConfig RechargeConfig { get; private set; }

		public ShareInfo ShareInfo { get; private set; }

		/// <summary>
		/// Copies only the two news fields; the init result's other values are not kept here. A
		/// null info throws NullReferenceException.
		/// </summary>
		public void UpdateByInit(GameInitResult info)
        {
            IsShowNews = info.IsShowNews;
            NewsVersion = info.NewsVersion;
        }

        /// <summary>
        /// Copies reference fields as they are, so the arrays and objects are the same instances
        /// the login result holds; a null info throws NullReferenceException.
        /// </summary>
        public void UpdateByLogin(LoginResult info)
        {
            VoiceAppId = info.VoiceAppId;
            VoiceAppKey = info.VoiceAppKey;
            Notice = info.Notice;
            CardPrice = info.CardPrice;
            CardConfigs = info.CardConfigs;
            LongdouConfigs = info.LongdouConfigs;
            RechargeConfig = info.RechargeConfig;
			ShareInfo = info.ShareInfo;
		}
    }
}
