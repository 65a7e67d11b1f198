/*
 * String key constants for values such as the token, parent id, payment channels, news and hall
 * data with their versions, settings, advert and history tables.
 */
namespace WelvaBex
{
    /// <summary>
    /// Key names mix dotted and camel-case styles, so callers must use these constants exactly
    /// rather than retyping the names.
    /// </summary>
    public sealed class GameKeys
    {
        public const string Token = "Token";
        public const string ParentId = "parentId";
        public const string PaymentChannels = "paymentChannels";

        public const string NewsVersion = "News.Version";
        public const string NewsData = "News.Data";

        public const string HallVersion = "Hall.Version";
        public const string HallConfig = "Hall.Config";
        public const string GameSettings = "Game.Settings";
        public const string MyCreatedTableId = "myCreateTableId";
        public const string GameFinished = "Game.Finished";
        public const string Advert = "Game.Advert";

        public const string HistoryTables = "Game.History.Tables";
    }
}
