using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace WelvaBex.Scene.Hall
{
    /// <summary>
    /// Route strings are sent unchanged and must match the server handler names exactly.
    /// </summary>
    public sealed class HallRoute
    {
        /// <summary>
        /// 创建桌子
        /// </summary>
        public const string CREATE_TABLE = "hall.gameHandler.createGame";
        /// <summary>
        /// 加入桌子
        /// </summary>
        public const string JOIN_TABLE = "hall.gameHandler.joinGame";

        /// <summary>
        /// 继续上一局
        /// </summary>
        public const string RESUME_TABLE = "hall.gameHandler.resumeGame";

        /// <summary>
        /// 绑定上级ID
        /// </summary>
        public const string BIND_PARENT_ID = "hall.gameHandler.bindParentId";

        /// <summary>
        /// 玩家信息
        /// </summary>
        public const string PLAYER_INFO = "hall.gameHandler.getPlayerInfo";

        /// <summary>
        /// 上传地址信息
        /// </summary>
        public const string UPDATE_LOCATION = "hall.gameHandler.updateLocation";

        /// <summary>
        /// 发送验证码
        /// </summary>
        public const string SENT_VERIFY_CODE = "hall.gameHandler.sendVerifyCode";

        /// <summary>
        /// 绑定手机号
        /// </summary>
        public const string BIND_PHONE = "hall.gameHandler.bindPhone";

        /// <summary>
        /// 实名认证
        /// </summary>
        public const string REAL_NAME_AUTH = "hall.gameHandler.realNameAuth";

        /// <summary>
        /// 任务列表
        /// </summary>
        public const string TASKS = "hall.gameHandler.getTasks";

        /// <summary>
        /// 包裹列表推
        /// </summary>
        public const string BAGS = "hall.gameHandler.getBags";
        /// <summary>
        /// 使用包裹
        /// </summary>
        public const string BAG_USE = "hall.gameHandler.useBag";

        /// <summary>
        /// 游戏记录
        /// </summary>
        public const string GAME_RECORDS = "hall.gameHandler.getRecords";
        /// <summary>
        /// 解压游戏记录
        /// </summary>
        public const string GAME_CAMERA = "hall.gameHandler.getCamera";

        /// <summary>
        /// 获取头条信息
        /// </summary>
        public const string NEWS = "hall.gameHandler.getNews";

        /// <summary>
        /// 更多游戏
        /// </summary>
        public const string MORE_GAMES = "hall.gameHandler.getGames";
        /// <summary>
        /// 充值钱
        /// </summary>
        public const string RECHARGE_MONEY = "hall.payHandler.pay";
        /// <summary>
        /// 充值龙豆
        /// </summary>
        public const string RECHARGE_LONGDOU = "hall.payHandler.buyLongdou";
        /// <summary>
        /// 购买房卡
        /// </summary>
        public const string BUY_CARD = "hall.gameHandler.buyCard";

        /// <summary>
        /// 获取大厅界面盲注推荐的冠军信息
        /// </summary>
        public const string INDEX_CHAMPION = "hall.gameHandler.getIndexChampions";
        /// <summary>
        /// 龙豆扶贫榜
        /// </summary>
        public const string INDEX_RANK = "hall.gameHandler.getIndexTop";

        /// <summary>
        /// 日志上报
        /// </summary>
        public const string LOG = "hall.gameHandler.log";
    }
}
