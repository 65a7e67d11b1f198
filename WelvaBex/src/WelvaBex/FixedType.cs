namespace WelvaBex
{
    /// <summary>
    /// Meld kinds that upgrade an existing meld of the same id.
    /// </summary>
    public static class FixedType
    {
        public const WaitforActionType Long = WaitforActionType.SelfDrawnKong;
        public const WaitforActionType Zhao = WaitforActionType.Kong;
    }
}
