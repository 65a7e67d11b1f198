/*
 * Gathers one arena's promotion progress: an id, a state, and one slot for each stage payload
 * (waiting, elimination, promotion, final prize) plus tip text. It has no JSON attributes, so
 * callers fill the slots one by one. The two static helpers test a channel string taken from those
 * payloads.
 */
using System;
using Newtonsoft.Json;

namespace WelvaBex.Arena
{
    public sealed class PromotionProgressInfo
    {
        public int ArenaId { get; set; }

        public ArenaPromotionState State { get; set; }

        public WaitforPromotionInfo WaitforPromotion { get; set; }
        public EliminationInfo Elimination { get; set; }
        public PromotionInfo Promotion { get; set; }

        public FinalPrizeInfo Prize { get; set; }

        public string TipsText { get; set; }

        /// <summary>
        /// Calls Equals on the fixed literal, so a null channel returns false instead of throwing;
        /// the match is ordinal and case-sensitive.
        /// </summary>
        public static bool IsDingDing(string arenaChannel)
        {
            return "官方定点赛".Equals(arenaChannel);
        }
        /// <summary>
        /// Same test as IsDingDing, against a different literal.
        /// </summary>
        public static bool IsShangJia(string arenaChannel)
        {
            return "商家".Equals(arenaChannel);
        }
    }
}
