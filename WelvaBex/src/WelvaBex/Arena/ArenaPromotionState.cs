using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.Arena
{
    /// <summary>
    /// 大奖赛的晋级状态
    /// </summary>
    public enum ArenaPromotionState
    {
        Waiting, //等待

        Eliminated, //淘汰

        Promoted, //晋级

        Prized, //领奖
    }
}
