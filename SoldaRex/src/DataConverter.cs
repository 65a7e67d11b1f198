/*
 * Extension methods that turn loosely typed values into booleans, dates, numbers and enums, plus
 * helpers that render a DateTime as relative Chinese text and convert between DateTime and epoch
 * counts. Each object overload returns its default for null, and otherwise calls ToString and
 * hands the text to the matching string overload, so each target type has one set of parsing
 * rules. The string overloads first check IsNullOrBlank from DataValidator and return the default
 * for null or whitespace-only text. Where they parse, a failed parse gives the default instead of
 * throwing. Defaults based on DateTime.Now are read at the moment of the call.
 */
using System;
using System.Globalization;

namespace SoldaRex
{
    public static class DataConverter
    {
        public static bool ToBoolean(this object input)
        {
            return input.ToBoolean(false);
        }

        public static bool ToBoolean(this object input, bool defaultValue)
        {
            if (input == null)
            {
                return defaultValue;
            }

            return input.ToString().ToBoolean(defaultValue);
        }

        public static bool ToBoolean(this string input)
        {
            return input.ToBoolean(false);
        }

        public static bool ToBoolean(this string input, bool defaultValue)
        {
            if (input.IsNullOrBlank())
            {
                return defaultValue;
            }

            input = input.ToLower();
            // Only true, yes and 1 give true, compared without regard to case; any other non-blank
            // text, such as "false", "no" or "2", gives false, because defaultValue applies only
            // to null or blank input.
            return string.Compare(input, "true", true) == 0
                || string.Compare(input, "yes", true) == 0
                || string.Compare(input, "1", true) == 0;
        }

        public static string TextSinceNowSimple(this DateTime time)
        {
            DateTime now = DateTime.Now;
            // A time on today's calendar date shows only the clock, e.g. 14:05, whether it is
            // earlier or later in the day.
            if (time.Date == now.Date)
            {
                return time.ToString("HH:mm");
            }
            else
            {
                TimeSpan delta = now - time;

                // The gap is elapsed time, not calendar days, so a time on an earlier date less
                // than 48 hours back gets the 昨天 label, e.g. 40 hours back across two midnights.
                if (delta.TotalDays < 2)
                {
                    return "昨天";
                }
                else
                {
                    // The year is shown only when the years differ and the time is over 90 days
                    // old; a date of 20 December viewed on 5 January prints as 12月20日 with no
                    // year.
                    if (now.Year != time.Year && delta.TotalDays > 90)
                    {
                        return time.ToString("yy年MM月dd日");
                    }
                    else
                    {
                        return time.ToString("MM月dd日");
                    }
                }
            }

        }

        public static string TextSinceNow(this DateTime time)
        {
            TimeSpan delta = DateTime.Now - time;

            // Thresholds are tested in ascending order and each count is truncated by the int
            // cast, so 59.9 minutes prints 59分钟前 and 1.5 hours prints 1小时前.
            if (delta.TotalMinutes < 1)
            {
                return "刚刚";
            }
            else if (delta.TotalMinutes < 60)
            {
                return string.Format("{0}分钟前", (int)delta.TotalMinutes);
            }
            else if (delta.TotalHours < 24)
            {
                return string.Format("{0}小时前", (int)delta.TotalHours);
            }
            else if (delta.TotalDays < 2)
            {
                // Anything from 24 up to 48 hours lands here, so the 天前 form starts at 2.
                return "昨天";
            }
            else if (delta.TotalDays < 30)
            {
                return string.Format("{0}天前", (int)delta.TotalDays);
            }
            else if (delta.TotalDays < 365)
            {
                // A month is taken as 30 days and, below, a year as 365 days: 75 days gives 2个月前
                // and 800 days gives 2年前.
                return string.Format("{0}个月前", (int)(delta.TotalDays / 30));
            }
            else
            {
                return string.Format("{0}年前", (int)(delta.TotalDays / 365));
            }
        }

        public static DateTime? ToDateTimeNullable(this string input)
        {
            if (input.IsNullOrBlank())
            {
                return null;
            }

            DateTime? result;
            try
            {
                DateTime date;
                // DateTime.TryParse uses the current culture, so which layouts are accepted, such
                // as day/month order, depends on the machine's settings; unparsable text gives
                // null.
                if (DateTime.TryParse(input, out date))
                {
                    result = date;
                }
                else
                {
                    result = null;
                }
            }
            catch
            {
                result = null;
            }

            return result;
        }

        public static DateTime? ToDateTimeNullable(this string input, string format)
        {
            DateTime? result;
            if (input.IsNullOrBlank())
            {
                result = null;
                return result;
            }

            try
            {
                // ParseExact requires the whole text to match format; any mismatch throws, and the
                // catch turns it into null.
                result = DateTime.ParseExact(input, format, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch
            {
                result = null;
            }

            return result;
        }

        public static DateTime ToDateTime(this string input)
        {
            // The fallback is the local time at the moment of the call.
            return input.ToDateTime(DateTime.Now);
        }

        public static DateTime ToDateTime(this string input, DateTime defaultValue)
        {
            if (input.IsNullOrBlank())
            {
                return defaultValue;
            }

            DateTime date;
            if (!DateTime.TryParse(input, out date))
            {
                date = defaultValue;
            }

            return date;
        }

        public static DateTime ToDateTime(this string input, string format)
        {
            return input.ToDateTime(format, DateTime.Now);
        }

        public static DateTime ToDateTime(this string input, string format, DateTime defaultValue)
        {
            if (input.IsNullOrBlank())
            {
                return defaultValue;
            }

            try
            {
                // Same exact-format rule as ToDateTimeNullable with a format, but a mismatch
                // returns defaultValue instead of null.
                return DateTime.ParseExact(input, format, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        public static long ToTimestamp(this DateTime datetime)
        {
            // The 1970-01-01 origin is converted with the current time zone. DateTime subtraction
            // ignores Kind, so the value is compared as a plain clock reading against that origin.
            DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            TimeSpan delta = datetime - start;
            // The cast drops fractional seconds, so 90.9 seconds past the origin gives 90.
            return (long)delta.TotalSeconds;
        }

        public static DateTime ToDateTime(this long timestamp, DateTimePart datetimePart = DateTimePart.Second)
        {
            // Uses the same origin as ToTimestamp, so passing ToTimestamp's result back with the
            // Second default gives the original time to the whole second.
            DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            switch (datetimePart)
            {
                case DateTimePart.Year:
                    // Year and month counts are cast to int because AddYears and AddMonths take
                    // int.
                    return start.AddYears((int)timestamp);
                case DateTimePart.Month:
                    return start.AddMonths((int)timestamp);
                case DateTimePart.Day:
                    return start.AddDays(timestamp);
                case DateTimePart.Hour:
                    return start.AddHours(timestamp);
                case DateTimePart.Minute:
                    return start.AddMinutes(timestamp);
                case DateTimePart.Second:
                    return start.AddSeconds(timestamp);
                // Millisecond, and any value not listed above, is read as a count of milliseconds.
                case DateTimePart.Millisecond:
                default:
                    return start.AddMilliseconds(timestamp);
            }
        }

        public static int ToInt(this object input)
        {
            return input.ToInt(0);
        }

        public static int ToInt(this object input, int defaultValue)
        {
            if (input == null)
            {
                return defaultValue;
            }

            return input.ToString().ToInt(defaultValue);
        }

        public static int ToInt(this string input)
        {
            return input.ToInt(0);
        }

        /// <summary>
        /// The text is parsed as a double and truncated toward zero. "3.7" gives 3 and "-3.7" gives
        /// -3, and a failed parse or a number beyond int gives defaultValue.
        /// </summary>
        public static int ToInt(this string input, int defaultValue)
        {
            if (input.IsNullOrBlank())
            {
                return defaultValue;
            }

            double num;
            // double.TryParse takes its decimal and group separators from the current culture. The
            // range test keeps the cast below within int.
            if (!double.TryParse(input, out num) || num > int.MaxValue || num < int.MinValue)
            {
                num = defaultValue;
            }

            return (int)num;
        }

        public static float ToFloat(this object input)
        {
            return input.ToFloat(0.0f);
        }

        public static float ToFloat(this object input, float defaultValue)
        {
            if (input == null)
            {
                return defaultValue;
            }

            return input.ToString().ToFloat(defaultValue);
        }

        public static float ToFloat(this string input)
        {
            return input.ToFloat(0.0f);
        }

        public static float ToFloat(this string input, float defaultValue)
        {
            if (input.IsNullOrBlank())
            {
                return defaultValue;
            }

            float val;
            if (!float.TryParse(input, out val))
            {
                val = defaultValue;
            }

            return val;
        }

        public static double ToDouble(this object input)
        {
            return input.ToDouble(0.0);
        }

        public static double ToDouble(this object input, double defaultValue)
        {
            if (input == null)
            {
                return defaultValue;
            }

            return input.ToString().ToDouble(defaultValue);
        }

        public static double ToDouble(this string input)
        {
            return input.ToDouble(0.0);
        }

        public static double ToDouble(this string input, double defaultValue)
        {
            if (input.IsNullOrBlank())
            {
                return defaultValue;
            }

            double val;
            if (!double.TryParse(input, out val))
            {
                return defaultValue;
            }

            return val;
        }

        public static decimal ToDecimal(this object input)
        {
            return input.ToDecimal(0.0m);
        }

        public static decimal ToDecimal(this object input, decimal defaultValue)
        {
            if (input == null)
            {
                return defaultValue;
            }

            return input.ToString().ToDecimal(defaultValue);
        }

        public static decimal ToDecimal(this string input)
        {
            return input.ToDecimal(0.0m);
        }

        public static decimal ToDecimal(this string input, decimal defaultValue)
        {
            if (input.IsNullOrBlank())
            {
                return defaultValue;
            }

            decimal val;
            if (!decimal.TryParse(input, out val))
            {
                return defaultValue;
            }

            return val;
        }

        public static TEnum ToEnum<TEnum>(this string input) where TEnum : struct
        {
            // new TEnum() is the zero value, which is returned for unmatched text even if no
            // member has the value zero.
            return input.ToEnum<TEnum>(new TEnum());
        }

        public static TEnum ToEnum<TEnum>(this string input, TEnum defaultValue) where TEnum : struct
        {
            // IsEnum parses case-sensitively, so text must match a name's declared case to get
            // past this check, even though the parse below ignores case.
            if (!input.IsEnum<TEnum>())
            {
                return defaultValue;
            }

            return (TEnum)Enum.Parse(typeof(TEnum), input, true);
        }
    }
}
