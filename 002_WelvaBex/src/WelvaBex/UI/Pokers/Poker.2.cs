namespace WelvaBex.UI.Pokers
{
    /// <summary>
    /// Front is zero, so a default display shows the card face.
    /// </summary>
    public enum PokerViewDisplay
    {
        Front,
        Back,
    }

    /// <summary>
    /// Unknow is zero, so an unset card type reads as Unknow rather than a real rank.
    /// </summary>
    public enum PokerType
    {
        Unknow,
        Little,
        Big,
        King
    }

    /// <summary>
    /// 扑克牌状态
    /// </summary>
    public enum PokerViewState
    {
        Normal,
        Pressed,
        Locked,
    }

    /// <summary>
    /// Normal is zero and is the default size.
    /// </summary>
    public enum PokerViewType
    {
        /// <summary>
        /// 普通的
        /// </summary>
        Normal,

        /// <summary>
        /// 小的
        /// </summary>
        Small,

        /// <summary>
        /// 大的
        /// </summary>
        Large,
    }

}
