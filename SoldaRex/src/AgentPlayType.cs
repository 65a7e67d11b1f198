namespace SoldaRex
{
    /// <summary>
    /// 托管出牌类型
    /// </summary>
    public enum AgentPlayType
    {
        Poker = 1,
        Action = 2,
    }
}
