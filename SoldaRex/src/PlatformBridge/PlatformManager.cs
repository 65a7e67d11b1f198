/*
 * Holds one lazily created BridgeBase for the whole app, built by a replaceable factory on the
 * first read of Current; with no factory set, DefaultBridgeFactory is used.
 */
using UnityEngine;

namespace SoldaRex.PlatformBridge
{
    public static class PlatformManager
    {
        /// <summary>
        /// 设置交互模块工厂
        /// </summary>
        public static void SetBridgeFactory(IBridgeFactory factory)
        {
            // Dropping the cached bridge makes the next read of Current build a new one from this
            // factory; a bridge already handed out stays in the caller's hands.
            mBridge = null;
            mFactory = factory;
        }

        private static object mLock = new object();
        private static IBridgeFactory mFactory;
        private static BridgeBase mBridge;
        public static BridgeBase Current
        {
            get
            {
                if (mBridge == null)
                {
                    lock (mLock)
                    {
                        if (mBridge == null)
                        {
                            if (mFactory == null)
                            {
                                mFactory = new DefaultBridgeFactory();
                            }
                            mBridge = mFactory.Create(Application.platform);
                        }
                    }
                }
                return mBridge;
            }
        }
    }
}
