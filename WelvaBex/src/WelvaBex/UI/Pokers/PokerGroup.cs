/*
 * Holds up to four cards of one group and keeps its flags and score in step with its contents.
 * Each change made through the list constructor, the indexer, RemovePoker or AddPokers reruns
 * Analyze and then CalculatePoints, which reads the flags Analyze has just set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaRex;

namespace WelvaBex.UI.Pokers
{
    public sealed class PokerGroup
    {
        /// <summary>
        /// Writes made straight to this list skip that analysis, leaving the flags and Points
        /// stale.
        /// </summary>
        public List<Poker> mPokers;

        public PokerGroup()
        {
            mPokers = new List<Poker>(4);
        }

        public PokerGroup(IEnumerable<Poker> pokers)
        {
            mPokers = new List<Poker>(pokers);
            OnPokerChanged();
        }

        /// <summary>
        /// Analysis is skipped here, which matches its result for one card: no flag is set and
        /// Points stays 0.
        /// </summary>
        public PokerGroup(Poker poker) : this()
        {
            mPokers.Add(poker);
        }

        public Poker this[int index]
        {
            get { return mPokers[index]; }
            set { mPokers[index] = value; OnPokerChanged(); }
        }

        public int Count
        {
            get { return mPokers.Count; }
        }

        public bool IsHomology { get; private set; }

        public bool IsPair { get; private set; }

        public bool IsSeriation { get; private set; }

        public int Points { get; private set; }

        #region Public Methods
		public bool RemovePoker(Poker poker, bool forceRemove = false)
		{
			// Groups of three or more identical cards refuse removal unless forceRemove is true.
			if (IsHomology && !forceRemove)
			{
				return false;
			}
			// Every card sharing the Code is removed, not just the first.
			if (mPokers.RemoveAll(x => x.Code == poker.Code) > 0)
			{
				mPokers.TrimExcess();
                OnPokerChanged();
				return true;
			}
			return false;
		}

        public bool AddPokers(params Poker[] pokers)
        {
            if (DataValidator.IsNullOrBlank(pokers)
                || mPokers.Count >= 4
                || mPokers.Count + pokers.Length > 4)
            {
                return false;
            }
            // A same-card group of three only takes one card with a matching ValueNumber.
            if (IsHomology && mPokers.Count == 3)
            {
                if (pokers.Length != 1 || pokers[0].ValueNumber != mPokers[0].ValueNumber)
                {
                    return false;
                }
            }
            
            mPokers.AddRange(pokers);
            // Cards whose value appears less often come first, then by type, then number: a big 3
            // added to two small 2s orders as big 3, small 2, small 2.
            mPokers = mPokers.OrderBy(x => mPokers.Count(c => c.ValueNumber == x.ValueNumber)).ThenBy(x => x.Type).ThenBy(x => x.Number).ToList();
            OnPokerChanged();
            return true;
        }
        #endregion

        void OnPokerChanged()
        {
            Analyze();
            CalculatePoints();
        }

        internal bool ContainsPoker(Poker poker, Predicate<Poker> match = null)
        {
            if (match == null)
            {
                // By default cards match on Code.
                match = p => poker.Code == p.Code;
            }
            return mPokers.Find(match) != null;
        }

        void Analyze()
        {
            IsHomology = false;
            IsSeriation = false;
            IsPair = false;
            if (DataValidator.IsNullOrBlank(mPokers))
            {
                return;
            }
            if (mPokers.Count == 2)
            {
                IsPair = mPokers[0].ValueNumber == mPokers[1].ValueNumber;
            }
            else if (mPokers.Count >= 3)
            {
                IsHomology = mPokers.GroupBy(x => new { x.Number, x.Type }).Count() == 1;
                if (mPokers.Count == 3)
                {
                    var seriation = mPokers.GroupBy(x => x.Type).Select(x => new { x.Key, Value = x.Select(v => v) }).ToList();
                    if (seriation.Count == 1)
                    {
                        // The run is read in stored order, so small 1, 2, 3 qualifies but 3, 1, 2
                        // does not; the sort in AddPokers puts three distinct same-type cards in
                        // ascending order.
                        IsSeriation = mPokers[0].Number == mPokers[1].Number - 1 && mPokers[1].Number == mPokers[2].Number - 1;
                    }
                }
            }
        }

        void CalculatePoints()
        {
            Points = 0;
            if (mPokers.Count == 0)
            {
                return;
            }
            if (IsHomology)
            {
                // Four identical cards score 12 if big, else 9; three score 6 if big, else 3.
                if (mPokers.Count == 4)
                {
                    Points = mPokers[0].Type == PokerType.Big ? 12 : 9;
                }
                else
                {
                    Points = mPokers[0].Type == PokerType.Big ? 6 : 3;
                }
            }
            else if (IsSeriation)
            {
                // Only the 1-2-3 run scores: 3, or 6 when big; other runs score 0.
                if (mPokers[0].Number == 1 && mPokers[1].Number == 2 && mPokers[2].Number == 3)
                {
                    Points = 3;
                    if (mPokers[0].Type == PokerType.Big)
                    {
                        Points *= 2;
                    }
                }
            }
            else if (mPokers.Count == 3 && mPokers[0].Number == 2 && mPokers[1].Number == 7 && mPokers[2].Number == 10)
            {
                // A stored 2-7-10 triple also scores 3, doubled when its first card is big.
                Points = 3;
                if (mPokers[0].Type == PokerType.Big)
                {
                    Points *= 2;
                }
            }
        }
    }
}
