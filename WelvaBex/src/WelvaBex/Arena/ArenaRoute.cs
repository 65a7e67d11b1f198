/*
 * Route names for arena requests; ArenaManager sends ENTRY, LEAVE, JOIN, QUIT, CONTINUE and the
 * two seller routes through Request along with an arena id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelvaBex.Arena
{
    /// <summary>
    /// The values are const, so they are compiled into callers; the seller join and quit use a
    /// handler prefix separate from the other routes.
    /// </summary>
    public class ArenaRoute
    {
        /**
		 * 获取所有赛事
		 */
        public const string GET_ARENA_INFOS = "hall.arenaHandler.getArenaInfos";

        /**
		 * 获取赛事介绍
		 */
        public const string GET_EXPLAIN = "hall.arenaHandler.getExplain";
        /**
         * 进入游戏大厅
         */
        public const string ENTRY = "hall.arenaHandler.entry";
        /**
		 * 离开游戏大厅
		 */
        public const string LEAVE = "hall.arenaHandler.leave";
        /**
		 * 加入赛场
		 */
        public const string JOIN = "hall.arenaHandler.join";
        /**
		 * 退出赛场
		 */
        public const string QUIT = "hall.arenaHandler.quit";
        /**
		 * 加入赛场(合作平台)
		 */
        public const string JOIN_SELLER = "hall.arena2Handler.join";
        /**
		 * 退出赛场(合作平台)
		 */
        public const string QUIT_SELLER = "hall.arena2Handler.quit";

        /**
		 * 检测是否可以回到游戏
		 */
        public const string CAN_RESUME = "hall.arenaHandler.canComeback";
        /**
		 * 回到游戏
		 */
        public const string RESUME = "hall.arenaHandler.comeback";

        /**
		 * 继续参赛
		 */
        public const string CONTINUE = "hall.arenaHandler.continue";
    }
}
