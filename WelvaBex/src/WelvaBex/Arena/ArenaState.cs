/*
 * Declares three arena states numbered 1 to 3, so a default ArenaState (0) matches no named
 * member.
 */
using UnityEngine;
using DG.Tweening;

namespace WelvaBex.Arena
{
    public enum ArenaState
    {
        Normal = 1, //未参赛
        Joined = 2, //参赛
        Started = 3, //开始
    }
}
