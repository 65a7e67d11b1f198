/*
 * Display helpers for dates and strings, plus readers for the gender and birthday digits of an ID
 * number that DataValidator uses when checking one.
 */
using System;

namespace SoldaRex
{
    public static class Utils
    {
        /// <summary>
        /// Indexed by the DayOfWeek number, which starts with Sunday at 0, so the first entry must
        /// stay Sunday's label.
        /// </summary>
        public static readonly string[] WEEK = new string[] { "周日", "周一", "周二", "周三", "周四", "周五", "周六" };

        public static string Week(this DateTime datetime)
        {
            // ToString("d") gives the enum's number as text, e.g. "3" for Wednesday, which is
            // converted back to an index.
            return WEEK[Convert.ToInt32(datetime.DayOfWeek.ToString("d"))];
        }

        public static string MaskString(this string value, int first, int last)
        {
            if (value.IsNullOrBlank())
            {
                return string.Empty;
            }

            // For "13812345678" with first 3 and last 4, this gives 4 stars and "138****5678"; the
            // check below keeps at least one star.
            var length = value.Length - first - last;

            if (length < 1)
            {
                length = 1;
            }

            return $"{value.Substring(0, first)}{"".PadRight(length, '*')}{value.Substring(value.Length - last)}";
        }

        public static Genders? GetIDNumberGender(string idNumber)
        {
            if (idNumber.IsNullOrBlank())
            {
                return null;
            }
            else
            {
                if (idNumber.Length == 15)
                {
                    // The last digit of a 15-character number, or the 17th of any other length,
                    // decides: even gives Female and odd gives Male; a non-digit converts to 0 and
                    // so counts as even.
                    return ((idNumber.Substring(14, 1).ToInt() % 2 == 0) ? Genders.Female : Genders.Male);
                }
                else
                {
                    return ((idNumber.Substring(16, 1).ToInt() % 2 == 0) ? Genders.Female : Genders.Male);
                }
            }
        }

        public static string GetIDNumberBirthday(string idNumber)
        {
            if (idNumber.IsNullOrBlank())
            {
                return string.Empty;
            }

            try
            {
                if (idNumber.Length == 18)
                {
                    // The later insert runs first so the earlier index still points at the right
                    // place: "19900101" becomes "199001-01" and then "1990-01-01".
                    return (idNumber.Substring(6, 8)).Insert(6, "-").Insert(4, "-");
                }
                else
                {
                    return (idNumber.Substring(6, 6)).Insert(4, "-").Insert(2, "-");
                }
            }
            catch
            {
                // Text too short for Substring ends here, and the empty result then fails the date
                // checks in DataValidator.
                return string.Empty;
            }
        }
    }
}
