/*
 * Declares GameType, Default 0 and King 1, and seven HuType kinds.
 */
using DG.Tweening;
using WelvaBex;
using WelvaBex.UIs.Effect;
using UnityEngine;

namespace WelvaBex.Scene.GameTable
{
    public enum GameType
    {
        Default = 0,
        King = 1,
    }

    /// <summary>
    /// The names match UIGameEffectKey's Hu through WangChuang, but these values run 0 to 6, so
    /// they line up only by name, not by number.
    /// </summary>
    public enum HuType
    {
        Hu,
        TianHu,
        DiHu,
        SanLongWuKan,
        WangDiao,
        WangDiaoWang,
        WangChuang,
    }
}
