namespace SoldaRex.Voice
{
    /// <summary>
    /// 录音结果
    /// </summary>
    public enum RecordResult
    {
        UnInit,
        UnderTime,
        RecordFileNotFound,
        Success,
        /// <summary>
        /// 录音过短被丢弃
        /// </summary>
        ThrowAway = UnderTime,
    }
}
