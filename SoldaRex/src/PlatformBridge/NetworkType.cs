/*
 * Network kinds; Unknown is zero, Wifi one, G2 to G4 two to four.
 */
namespace SoldaRex.PlatformBridge
{
    /// <summary>
    /// 网络类型
    /// </summary>
    public enum NetworkType
    {
        Unknown = 0,
        Wifi = 1,
        G2 = 2,
        G3 = 3,
        G4 = 4,
    }
}
