/*
 * Compile-time client settings: a version number and name, a thread sleep time, the gate host,
 * port and entry route, and texts and addresses used for sharing.
 */
namespace WelvaBex
{
    public sealed class GameConstants
    {
        public const int VERSION = 2090;
        public const string VERSION_NAME = "v2.0.9";

        public const int WINDOW_THREAD_SLEEP_TIME = 350;

        public const string GATE_SERVER = "gate.game.example";
        public const int GATE_PORT = 91;
        public const string GATE_ENTRY = "gate.gateHandler.entry";

        /// <summary>
        /// Format strings: the share title takes the room id as {0}, while the share text takes two
        /// arguments, with the room id as {1}.
        /// </summary>
        public const string Share_Title_RoomId = "桂林字牌【房号:{0}】";
        public const string Share_Text_RoomId = "我在星海桂林字牌玩{0}，房号：{1}，速度来加入！";
        public const string Share_Url = "http://www.game.example/Game_Detail.aspx?Id=4";
        public const string Share_Url_RoomId = "http://www.game.example/Game_Detail.aspx?Id=4&roomId={0}";
        public const string Share_MediaPath = "https://image.game.example/icon/icon_128.png";

        public const string Share_Title_History = "我在【星海桂林字牌】的最新战绩";
        public const string Share_Text_History = "星海桂林字牌，最地道的桂林字牌，还不快来战！";
    }
}
