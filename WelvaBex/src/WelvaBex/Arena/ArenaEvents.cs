namespace WelvaBex.Arena
{
    /// <summary>
    /// 竞赛大厅推送
    /// </summary>
    public static class ArenaEvents
    {
        /// <summary>
        /// 冠军榜
        /// </summary>
        public static string Champions = "arena.indexChampions";
        /// <summary>
        /// 赛事进入人数变更
        /// </summary>
        public static string ArenaInfoChanged = "arena.count";
        /// <summary>
        /// 等待进入游戏
        /// </summary>
        public static string WaitforEntry = "arena.msg.waiting";
        /// <summary>
        /// 进入游戏失败
        /// </summary>
        public static string EntryGameFail = "arena.joinTable.error";
        /// <summary>
        /// 等待晋级
        /// </summary>
        public static string WaitforPromotion = "arena.msg.awaiting";
        /// <summary>
        /// 等待晋级信息更新
        /// </summary>
        public static string WaitforPromotionUpdated = "arena.msg.awaiting_update";
        /// <summary>
        /// 淘汰
        /// </summary>
        public static string Eliminated = "arena.msg.eliminated";
        /// <summary>
        /// 晋级
        /// </summary>
        public static string Promoted = "arena.msg.promoted";
        /// <summary>
        /// 获取奖励
        /// </summary>
        public static string Prized = "arena.msg.prize";
    }
}
