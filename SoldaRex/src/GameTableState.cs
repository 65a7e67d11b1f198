/*
 * Table states with fixed values 0 through 5, Ready to Finished.
 */
namespace SoldaRex
{
    /// <summary>
    /// 牌桌状态
    /// </summary>
    public enum GameTableState
    {
        Ready = 0,
        Dealing = 1,
        Playing = 2,
        GameToResult = 3,
        Closed = 4,
        Finished = 5,
    }
}
