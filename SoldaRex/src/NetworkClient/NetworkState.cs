/*
 * Link states AppContext moves through while connecting and after disconnects.
 */
namespace SoldaRex.NetworkClient
{
    /// <summary>
    /// 网络状态
    /// </summary>
    public enum NetworkState
    {
        Disconnected = 0,
        Connecting = 1,
        Normal = 2,
    }
}
