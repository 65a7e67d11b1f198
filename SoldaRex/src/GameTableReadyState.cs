namespace SoldaRex
{
    /// <summary>
    /// 玩家准备状态
    /// </summary>
    public enum GameTableReadyState
    {
        Unknow = 0,
        Ready = 1,
    }
}
