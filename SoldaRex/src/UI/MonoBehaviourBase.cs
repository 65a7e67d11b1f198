/*
 * Base behaviour that, on destroy, flags itself as destroyed, optionally unloads unused assets and
 * logs the teardown time. It also forwards work to the main-thread queue.
 */
using SoldaRex.UI;
using System;
using UnityEngine;

namespace SoldaRex.UI
{
    public class MonoBehaviourBase : MonoBehaviour
    {
        #region Property
        /// <summary>
        /// Lets subclasses check in callbacks or coroutines whether OnDestroy has already run.
        /// </summary>
        protected bool IsDestroy { get; private set; } = false;
        #endregion

        #region Protected Method
        /// <summary>
        /// 销毁对象
        /// </summary>
        protected virtual void OnDestroy()
        {
            IsDestroy = true;
            if (AppContext.UnloadUnusedAssetsOnDestroy)
            {
                Debug.Log($"{GetType().Name} Begin OnDestroy ................. {DateTime.Now.ToString("HH:mm:ss:ffff")}");
                Resources.UnloadUnusedAssets();
            }
            Debug.Log($"{GetType().Name} OnDestroy ................. {DateTime.Now.ToString("HH:mm:ss:ffff")}");
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 在主线程中执行
        /// </summary>
        public void InvokeOnMainThread(Action action)
        {
            if (action != null)
            {
                // Does nothing if MainThreadHandler has not been initialized; off the main thread
                // the action is queued, not run now.
                MainThreadHandler.InvokeOnMainThread(action);
            }
        }
        #endregion
    }
}
