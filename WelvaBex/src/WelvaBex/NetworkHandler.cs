/*
 * Shows the reconnect window, removes it again, and logs in again after the network comes back. A
 * singleton component is created on first use on a GameObject that survives scene loads; it holds
 * the loading window and the success sprite. Each static entry point runs its work on the main
 * thread through MainThreadHandler. A disconnect opens a loading window. A reconnect switches that
 * window to success and hides it after 1.5 seconds. It then raises GameManager.OnReconnected and,
 * outside LoginScene, runs init and login again. A failed reconnect closes the window and offers
 * retry or quit.
 */
using System;
using System.Collections;
using SoldaRex;
using SoldaRex.UI;
using WelvaBex.Scene.Login;
using WelvaBex.UI.Window;
using UnityEngine;

namespace WelvaBex
{
    public sealed class NetworkHandler : MonoBehaviourBase
    {
        /// <summary>
        /// 加载中框
        /// </summary>
        LoadingWindow mLoadingWindow;
        Sprite mConnectedImage;

        /// <summary>
        /// Set by Initialize and cleared in OnApplicationQuit; Handler creates them again when they
        /// are null.
        /// </summary>
        static NetworkHandler mHandler;
        static GameObject mGameObject;

        internal static void Initialize()
        {
            mGameObject = new GameObject("NetworkHandler");
            mHandler = mGameObject.AddComponent<NetworkHandler>();
            DontDestroyOnLoad(mGameObject);
        }
        /// <summary>
        /// Any static entry point creates the handler on first use. Unity's null check also treats
        /// a destroyed component as null, so a destroyed handler is created again.
        /// </summary>
        static NetworkHandler Handler
        {
            get
            {
                if (mHandler == null)
                    Initialize();
                return mHandler;
            }
        }

        /// <summary>
        /// Logs in with the saved token, or with the guest token for guest logins. A blank token
        /// goes back to LoginScene. An Init failure offers retry or quit, and a Login failure
        /// offers retry or a return to LoginScene; retry calls this method again. The callback runs
        /// only after a successful login.
        /// </summary>
        private void LoginOnReconnected(Action<LoginResult> callback)
        {
            MainThreadHandler.InvokeOnMainThread(() =>
            {
                var token = PlayerPrefs.GetString("Token");
                if (GameManager.IsGuestLogin)
                    token = GameManager.GuestToken;

                if (token.IsNullOrBlank())
                {
                    AppContext.LoadScene("LoginScene");
                    return;
                }
                LoginBusiness.Init(r =>
                {
                    if (!r.IsSuccess)
                    {
                        UIMessageBox.ShowMessageBox("错误", r.ErrorMessage,
                                                                new MessageBoxButtonData("重试", data =>
                                                                {
                                                                    LoginOnReconnected(callback);
                                                                }),
                                                                new MessageBoxButtonData("取消", data =>
                                                                {
                                                                    Application.Quit();
                                                                }));
                        return;
                    }

                    // Runs only after Init has succeeded.
                    LoginBusiness.Login(token, true, info =>
                    {
                        if (!info.IsSuccess)
                        {
                            UIMessageBox.ShowMessageBox("错误", info.ErrorMessage,
                                                                    new MessageBoxButtonData("重试", data =>
                                                                    {
                                                                        LoginOnReconnected(callback);
                                                                    }),
                                                                    new MessageBoxButtonData("取消", data =>
                                                                    {
                                                                        AppContext.LoadScene("LoginScene");
                                                                    }));
                            return;
                        }
                        if (callback != null)
                            callback(info);
                    });
                });
            });
        }

        /// <summary>
        /// 网络断开事件处理
        /// </summary>
        public static void OnNetworkDisconnected()
        {
            // Arena events are unregistered on the caller's thread, before the window work is
            // queued.
            Arena.ArenaManager.UnRegisterGlobalEvents();
            MainThreadHandler.InvokeOnMainThread(() =>
            {
                // The null check keeps repeated disconnects from stacking loading windows.
                if (Handler.mLoadingWindow == null)
                    Handler.mLoadingWindow = LoadingWindow.ShowAlphaWindow("正在连接网络.....");
            });
        }
        public static void OnNetworkReconnected(Action<LoginResult> callback = null)
        {
            MainThreadHandler.InvokeOnMainThread(() =>
            {
                if (Handler.mLoadingWindow != null)
                {
                    // The sprite is loaded once and cached; if the resource is missing, the window
                    // keeps its current image.
                    if (Handler.mConnectedImage == null)
                        Handler.mConnectedImage = Resources.Load<Sprite>("Images/ok");
                    if (Handler.mConnectedImage != null)
                        Handler.mLoadingWindow.Image = Handler.mConnectedImage;
                    Handler.mLoadingWindow.StopAnimation();
                    Handler.mLoadingWindow.Text = "连接成功！";
                    Handler.StartCoroutine(Handler.HideLoadingWindow());
                }

                GameManager.OnReconnected();

                // On LoginScene there is no re-login, and the callback gets null instead of a
                // LoginResult.
                if (AppContext.CurrentSceneName == "LoginScene")
                {
                    if (callback != null)
                        callback(null);
                    return;
                }

                Handler.LoginOnReconnected(callback);
            });
        }
        /// <summary>
        /// Checks the window again after the 1.5-second wait, because a failed reconnect may have
        /// closed and cleared it in the meantime.
        /// </summary>
        IEnumerator HideLoadingWindow()
        {
            if (mLoadingWindow == null)
                yield break;
            yield return new WaitForSeconds(1.5f);

            if (mLoadingWindow != null)
            {
                mLoadingWindow.CloseWindow();
                Destroy(mLoadingWindow);
                mLoadingWindow = null;
            }
        }

        /// <summary>
        /// The retry button calls the caller's reconnect action and then opens a new loading
        /// window, so a later reconnect or failure can find it and close it.
        /// </summary>
        public static void OnNetworkReconnectFail(Action ReconnectNetwork)
        {
            MainThreadHandler.InvokeOnMainThread(() =>
            {
                if (Handler.mLoadingWindow != null)
                {
                    Handler.mLoadingWindow.CloseWindow();
                    Destroy(Handler.mLoadingWindow);
                    Handler.mLoadingWindow = null;
                }

                var data = UIMessageBox.ShowMessageBox("提示", "连接服务器失败");
                data.AddButton("重试", btnData =>
                {
                    if (ReconnectNetwork != null)
                        ReconnectNetwork();

                    Handler.mLoadingWindow = LoadingWindow.ShowAlphaWindow("正在连接网络.....");
                });
                data.AddButton("取消", btnData =>
                {
                    Application.Quit();
                });
            });
        }


        /// <summary>
        /// Releases the window and sprite references; any exception during cleanup is swallowed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            try
            {
                if (mLoadingWindow != null)
                    Destroy(mLoadingWindow);
                mLoadingWindow = null;
                mConnectedImage = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Destroys the component and its object and clears both static fields, so a later Handler
        /// call would build a fresh one.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (mHandler != null)
                Destroy(mHandler);
            if (mGameObject != null)
                Destroy(mGameObject);
            mHandler = null;
            mGameObject = null;
        }
    }
}
