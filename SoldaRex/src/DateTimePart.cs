/*
 * Date and time fields from year down to millisecond, numbered from zero.
 */
namespace SoldaRex
{
    /// <summary>
    /// 日期时间的组成部分
    /// </summary>
    public enum DateTimePart
    {
        Year,
        Month,
        Day,
        Hour,
        Minute,
        Second,
        Millisecond,
    }
}
