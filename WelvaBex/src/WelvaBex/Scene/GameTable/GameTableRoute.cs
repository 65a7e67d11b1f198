using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace WelvaBex.Scene.GameTable
{
    /**
	 * 游戏桌的API
	 */
    public sealed class GameTableRoute
    {
        /**
		 * 离开游戏
		 */
        public const string LEAVE_GAME = "hall.gameHandler.leaveGame";
        /**
		 * 获得摄像头
		 */
        public const string GET_CAMERA = "hall.gameHandler.getCamera";
    }
}
