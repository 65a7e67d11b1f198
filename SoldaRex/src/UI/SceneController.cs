/*
 * Watches the network for a disconnect and retries the connection on a timer from a coroutine,
 * raising virtual hooks so a scene can show, clear or fail its reconnect UI. Handlers are hooked
 * in Awake and unhooked in OnDestroy, so subclasses that override Awake must call the base. Each
 * failed attempt schedules the next through InvokeOnMainThread until the limit is reached.
 */
using SoldaRex.NetworkClient;
using UnityEngine;

namespace SoldaRex.UI
{
    public abstract class SceneController : MonoBehaviourBase
    {
        #region Attribute
        private WaitForSeconds mReconnectWaitForSeconds;
        private int mCurrentReconnectTimes = 0;
        private bool mIsRetry = false;
        private bool mIsNotified = false;
        #endregion

        #region Property
        /// <summary>
        /// 重连等待时间s
        /// </summary>
        virtual protected int ReconnectWaitForSeconds => 2;
        /// <summary>
        /// 重连最大次数, 大于0
        /// </summary>
        virtual protected int ReconnectMaxTimes => 15;

        /// <summary>
        /// 在第N次重连时才通知界面
        /// </summary>
        virtual protected int NotifyUIOnReconnectTimes => 1;
        #endregion

        #region Override Method
        protected override void OnDestroy()
        {
            AppContext.NetworkStateChanged -= OnNetworkStateChanged;
            AppContext.NetworkRequestFail -= OnNetworkRequestFail;
            //卸载图片资源
            ImageLoader.Release();
            base.OnDestroy();
        }
        #endregion

        #region Event Method
        /// <summary>
        /// 请求失败
        /// </summary>
        virtual protected void OnNetworkRequestFail(string route, string errMsg)
        {
            Debug.Log($"Network request fail: {errMsg}[{route}]");
        }

        private void OnNetworkStateChanged(NetworkState state)
        {
            if (state == NetworkState.Disconnected)
            {
                Debug.Log("网络已断开连接......");
                // A fresh disconnect resets the attempt count and notification state, even if a
                // previous loop gave up.
                mCurrentReconnectTimes = 0;
                mIsRetry = false;
                mIsNotified = false;
                ReconnectNetwork();
            }
        }
        #endregion

        #region Protected Method
        virtual protected void Awake()
        {
            AppContext.NetworkStateChanged += OnNetworkStateChanged;
            AppContext.NetworkRequestFail += OnNetworkRequestFail;
        }

        protected void ReconnectNetwork()
        {
            InvokeOnMainThread(() => StartCoroutine(StartReConnect()));
        }

        private System.Collections.IEnumerator StartReConnect()
        {
            // The wait object is built once, so ReconnectWaitForSeconds is read only on the first
            // attempt.
            if (mReconnectWaitForSeconds == null)
            {
                mReconnectWaitForSeconds = new WaitForSeconds(ReconnectWaitForSeconds);
            }
            yield return mReconnectWaitForSeconds;
            if (!mIsNotified)
            {
                // With the defaults the UI is told on the second pass. The first pass sees count
                // 0, increments to 1 and fails; the second sees 1, which equals
                // NotifyUIOnReconnectTimes. After a give-up, mIsRetry makes the next loop notify
                // on its first pass.
                if (mIsRetry || mCurrentReconnectTimes == NotifyUIOnReconnectTimes)
                {
                    OnNetworkDisconnected();
                    mIsNotified = true;
                    mIsRetry = false;
                }
            }
            mCurrentReconnectTimes++;
            Debug.Log($"尝试重连服务器第{mCurrentReconnectTimes}次");
            AppContext.Reconnect((string msg) =>
            {
                // A blank message from Reconnect means success; the counters are left as they are
                // until the next disconnect.
                if (DataValidator.IsNullOrBlank(msg))
                {
                    Debug.Log("网络重连成功！");
                    InvokeOnMainThread(() => OnNetworkReconnected());
                    return;
                }
                // With the default limit of 15, the fifteenth failed attempt ends the loop; no
                // further attempt runs until ReconnectNetwork is called again.
                if (mCurrentReconnectTimes >= ReconnectMaxTimes)
                {
                    Debug.Log("重连网络失败！");
                    mCurrentReconnectTimes = 0;
                    mIsNotified = false;
                    mIsRetry = true;
                    InvokeOnMainThread(() => OnNetworkReconnectFail());
                    return;
                }
                InvokeOnMainThread(() => StartCoroutine(StartReConnect()));
            });
        }

        /// <summary>
        /// 网络连接已断开
        /// </summary>
        virtual protected void OnNetworkDisconnected()
        {
        }

        /// <summary>
        /// 网络重连失败
        /// </summary>
        virtual protected void OnNetworkReconnectFail()
        {
        }

        /// <summary>
        /// 已重连网络
        /// </summary>
        virtual protected void OnNetworkReconnected()
        {
        }
        #endregion
    }
}
