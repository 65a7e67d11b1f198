/*
 * Provides one persistent GameObject that runs work on Unity's main thread: other threads queue
 * actions, and a coroutine on that object runs them one per frame. The static helpers also start
 * and stop coroutines and attach components on that same object. Every one of them does nothing,
 * or returns null, until Initialize has created it. Quitting the app tears the object down and
 * disposes AppContext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SoldaRex.UI
{
    public sealed class MainThreadHandler : MonoBehaviour
    {
        private Queue<Action> mQueue = new Queue<Action>();
        private bool mIsInvoking = false;
        private bool mHasNewMessage = false;

        private WaitUntil mWaitUntil;

        private static GameObject mTarget;
        private static MainThreadHandler mHandler;
        /// <summary>
        /// Creates the object only once; DontDestroyOnLoad keeps it, and everything attached to it,
        /// alive across scene loads.
        /// </summary>
        internal static void Initialize()
        {
            if (mHandler == null)
            {
                mTarget = new GameObject("MainThreadHandler");
                mHandler = mTarget.AddComponent<MainThreadHandler>();
                DontDestroyOnLoad(mTarget);
            }
        }

        /// <summary>
        /// 启动协程
        /// </summary>
        public static void StartNewCoroutine(IEnumerator routine)
        {
            if (mHandler != null)
            {
                mHandler.StartCoroutine(routine);
            }
        }

        /// <summary>
        /// 启动协程
        /// </summary>
        public static void StartNewCoroutine(string methodName)
        {
            if (mHandler != null)
            {
                mHandler.StartCoroutine(methodName);
            }

        }

        /// <summary>
        /// 启动协程
        /// </summary>
        public static void StartNewCoroutine(string methodName, [UnityEngine.Internal.DefaultValue("null")] object value)
        {
            if (mHandler != null)
            {
                mHandler.StartCoroutine(methodName, value);
            }
        }

        /// <summary>
        /// 关闭指定协程
        /// </summary>
        public static void StopTheCoroutine(IEnumerator routine)
        {
            if (mHandler != null)
            {
                mHandler.StopCoroutine(routine);
            }
        }

        /// <summary>
        /// 关闭指定协程
        /// </summary>
        public static void StopTheCoroutine(string methodName)
        {
            if (mHandler != null)
            {
                mHandler.StopCoroutine(methodName);
            }
        }

        /// <summary>
        /// 关闭所有协程
        /// </summary>
        public static void StopCoroutines()
        {
            if (mHandler != null)
            {
                mHandler.StopAllCoroutines();
            }
        }

        /// <summary>
        /// 在主线程中执行
        /// </summary>
        public static void InvokeOnMainThread(Action action)
        {
            // Before Initialize, or after quit, actions are dropped silently.
            if (mHandler == null)
            {
                return;
            }
            if (action != null)
            {
                if (!AppContext.IsMainThread)
                {
                    // Other threads enqueue while the main thread dequeues, so both take the lock.
                    lock (mHandler.mQueue)
                    {
                        mHandler.mQueue.Enqueue(action);
                    }
                    // Set even while draining: an entry added after the loop's last check would
                    // otherwise wait for the next one.
                    mHandler.mHasNewMessage = true;

                    return;
                }
                // On the main thread the action runs at once, and its exception is logged instead
                // of reaching the caller.
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        /// <summary>
        /// 将组件附加到主线程管理器
        /// </summary>
        public static T AddComponent<T>() where T : Component
        {
            // Returns the existing component of that type if there is one, so each type is
            // attached at most once.
            if (mTarget == null)
            {
                return null;
            }
            var component = mTarget.GetComponent<T>();
            if (component == null)
            {
                component = mTarget.AddComponent<T>();
            }
            return component;
        }

        /// <summary>
        /// 销毁附加到主线程管理器的组件
        /// </summary>
        public static void DestroyComponent<T>() where T : Component
        {
            if (mTarget == null)
            {
                return;
            }
            var component = mTarget.GetComponent<T>();
            if (component != null)
            {
                Destroy(component);
            }
        }

        void Start()
        {
            // WaitUntil polls this flag every frame; it is the only signal that wakes the drain
            // loop.
            mWaitUntil = new WaitUntil(() => mHasNewMessage);
            StartCoroutine(InvokeMessage());
        }

        private IEnumerator InvokeMessage()
        {
            yield return mWaitUntil;

            mIsInvoking = true;
            // Cleared before the loop starts, so the next pass waits only for actions flagged
            // after this point.
            mHasNewMessage = false;

            while (mQueue.Count > 0)
            {
                try
                {
                    Action action;
                    lock (mQueue)
                    {
                        action = mQueue.Dequeue();
                    }
                    // A throwing action is logged, and the rest of the queue still runs.
                    action?.Invoke();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
                // Unity treats a plain number like null and resumes on the next frame, so one
                // queued action runs per frame.
                yield return 10;
            }
            lock (mQueue)
            {
                mQueue.TrimExcess();
            }
            mIsInvoking = false;
            // Each pass ends by starting a fresh coroutine that waits for the flag again.
            StartCoroutine(InvokeMessage());
        }

        private void OnDestroy()
        {
            mQueue?.Clear();
            mQueue = null;
            mWaitUntil = null;
        }

        private void OnApplicationFocus(bool focus)
        {
            // Forwards focus changes to AppContext.
            AppContext.OnApplicationFocusChanged(focus);
        }

        private void OnApplicationQuit()
        {
            // Clears the statics, so later calls see no handler and become no-ops.
            Destroy(mHandler);
            Destroy(mTarget);
            mHandler = null;
            mTarget = null;
            AppContext.Dispose();
        }
    }
}
