/*
 * Chooses the bridge from Application.platform: the iPhone player gets IOSBridge, Android gets
 * AndroidBridge, and every other platform, the editor included, gets DefaultBridge.
 */
using SoldaRex.PlatformBridge.Bridges;
using UnityEngine;

namespace SoldaRex.PlatformBridge
{
    internal class DefaultBridgeFactory : IBridgeFactory
    {
        public BridgeBase Create(RuntimePlatform platform)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return new IOSBridge();
                case RuntimePlatform.Android:
                    return new AndroidBridge();
                default:
                    return new DefaultBridge();
            }
        }
    }
}
