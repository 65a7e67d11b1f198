/*
 * Creates the platform bridge object for a given Unity runtime platform.
 */
using UnityEngine;

namespace SoldaRex.PlatformBridge
{
    /// <summary>
    /// 平台桥接工厂
    /// </summary>
    public interface IBridgeFactory
    {
        BridgeBase Create(RuntimePlatform platform);
    }
}
