/*
 * Extension predicates on text and sequences that DataConverter and the rest of this code use to
 * test input before acting on it. The blank check is the base: the regex, enum and date checks all
 * return false for null or whitespace-only text before doing any work. The date and enum checks
 * try a real parse and report whether it threw. The ID number check filters shape by regex, then
 * sends 15- and 18-character values to separate checks. Those checks test the first two characters
 * against a lookup string, test the birthday that Utils extracts, and, for 18 characters, test a
 * weighted checksum.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SoldaRex
{
    public static class DataValidator
    {
        public static bool IsNullOrBlank(this string input)
        {
            if (input == null)
            {
                return true;
            }

            // Text made only of whitespace counts as blank, because Trim leaves an empty string.
            return input.Trim() == string.Empty;
        }

        public static bool IsNullOrBlank<T>(this IEnumerable<T> input)
        {
            // Count() walks the whole sequence when it is not a collection.
            return input == null || input.Count() < 1;
        }

        public static bool IsEmail(this string input)
        {
            return input.IsMatch("^\\w+((-\\w+)|(\\.\\w+))*\\@[A-Za-z0-9]+((\\.|-)[A-Za-z0-9]+)*\\.[A-Za-z0-9]+$");
        }

        public static bool IsPhoneNumber(this string phone)
        {
            // Eleven digits, starting with 1 and then a digit from 3 to 9, e.g. 13812345678.
            return !phone.IsNullOrBlank() && phone.IsMatch("^1[3-9][0-9]{9}$");
        }

        public static bool IsMatch(this string input, string pattern)
        {
            return input.IsMatch(pattern, RegexOptions.None);
        }

        public static bool IsMatch(this string input, string pattern, RegexOptions options)
        {
            // Blank input returns false before Regex runs, so a null pattern target never reaches
            // it.
            if (input.IsNullOrBlank())
            {
                return false;
            }

            return Regex.IsMatch(input, pattern, options);
        }

        public static bool IsValidUserName(string value)
        {
            if (value.IsNullOrBlank())
            {
                return false;
            }

            return value.IsMatch("^[\\u4E00-\\u9FA5\\uF900-\\uFA2D\\w\\d]+$");
        }

        public static bool IsEnum<TEnum>(this string input) where TEnum : struct
        {
            if (input.IsNullOrBlank())
            {
                return false;
            }

            try
            {
                TEnum enumValue = (TEnum)Enum.Parse(typeof(TEnum), input);
                // A numeric string such as "99" parses even when no member has that value, so it
                // passes only if defined; flag combinations pass because their names come back
                // joined by commas.
                if (Enum.IsDefined(typeof(TEnum), enumValue) | enumValue.ToString().Contains(","))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsDateTime(this string input)
        {
            if (input.IsNullOrBlank())
            {
                return false;
            }

            try
            {
                // Convert.ToDateTime uses the current culture and throws on text it cannot read.
                Convert.ToDateTime(input);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsDateTime(this string input, string format)
        {
            if (input.IsNullOrBlank())
            {
                return false;
            }

            try
            {
                DateTime.ParseExact(input, format, System.Globalization.CultureInfo.CurrentCulture);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Searched for the first two characters of an ID number, with x separating the entries so
        /// no match can span two of them.
        /// </summary>
        private static string IDNUMBER_ADDR = "11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91";

        /// <summary>
        /// Indexed by the checksum remainder, 0 to 10; the lower-case x matches because the
        /// compared character is lower-cased.
        /// </summary>
        private static string[] IDNUMBER_VERIFY_CODE = new string[] { "1", "0", "x", "9", "8", "7", "6", "5", "4", "3", "2" };

        /// <summary>
        /// One weight for each of the first 17 characters, in order.
        /// </summary>
        private static int[] IDNUMBER_WI = new int[] { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };

        public static bool IsIDNumber(this string idNumber)
        {
            if (idNumber.IsNullOrBlank())
            {
                return false;
            }

            // Only 15 digits, 18 digits, or 17 digits followed by X or x reach the length switch.
            if (!idNumber.IsMatch("^(^\\d{15}$|^\\d{18}$|^\\d{17}(\\d|X|x))$"))
            {
                return false;
            }

            switch (idNumber.Length)
            {
                case 15:
                    return CheckIDNumber15(idNumber);
                case 18:
                    return CheckIDNumber18(idNumber);
                default:
                    return false;
            }
        }

        private static bool CheckIDNumber18(string idNumber)
        {
            // Remove(2) keeps just the first two characters.
            if (IDNUMBER_ADDR.IndexOf(idNumber.Remove(2)) == -1)
            {
                return false;
            }

            // Utils turns characters 7 to 14 into yyyy-MM-dd, and ParseExact rejects impossible
            // dates such as a 30 February.
            if (!Utils.GetIDNumberBirthday(idNumber).IsDateTime("yyyy-MM-dd"))
            {
                return false;
            }

            char[] nums = idNumber.Remove(17).ToCharArray();
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                // Each char goes through the object overload of ToInt, so '7' becomes the string
                // "7" and then 7.
                sum += IDNUMBER_WI[i] * nums[i].ToInt();
            }

            int remainder;
            Math.DivRem(sum, 11, out remainder);
            // The remainder of the weighted sum picks the expected last character, compared in
            // lower case so X and x both pass.
            if (IDNUMBER_VERIFY_CODE[remainder] != idNumber.Substring(17, 1).ToLower())
            {
                return false;
            }

            return true;
        }

        private static bool CheckIDNumber15(string idNumber)
        {
            if (IDNUMBER_ADDR.IndexOf(idNumber.Remove(2)) == -1)
            {
                return false;
            }

            // The 15-character form carries a two-digit year, so it is checked with yy-MM-dd.
            if (!Utils.GetIDNumberBirthday(idNumber).IsDateTime("yy-MM-dd"))
            {
                return false;
            }

            return true;
        }
    }
}
