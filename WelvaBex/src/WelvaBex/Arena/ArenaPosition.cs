/*
 * Declares four positions: None at 0, then List, Room and Game at 1 to 3.
 */
using UnityEngine;
using DG.Tweening;

namespace WelvaBex.Arena
{
    /// <summary>
    /// 报名界面的位置控制.
    /// </summary>
    public enum ArenaPosition
    {
        None = 0,
        List = 1,
        Room = 2,
        Game = 3,
    }
}
