/*
 * Runs the login scene from startup to entering a game. Awake forwards error logs to the server,
 * picks the gate server or the debug override, and initializes AppContext once per process. Start
 * wires the buttons and calls ConnectServer after GameManager.Initialize. A successful connection
 * leads to LoginBusiness.Init and OnGameInitComplete, which shows the login layout and tries an
 * automatic login with a stored token; WeChat and guest logins also end in InvokeLogin. A
 * successful login subscribes to arena promotion progress, whose handler loads the game table
 * scene; connection and init failures offer retry or quit through a message box.
 */
using SoldaRex;
using SoldaRex.Models;
using SoldaRex.UI;
using SoldaRex.PlatformBridge;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using SoldaRex.NetworkClient;
using WelvaBex.Scene.Hall;
using WelvaBex.Arena;
using WelvaBex.UI.Window;
using WelvaBex.Voice;
using SoldaRex.Voice;

namespace WelvaBex.Scene.Login
{
    public sealed class LoginController : SceneBaseController
    {
        public GameObject LoginLayout;

        public Button LoginButton;

        public Button GuestButton;

        public LoadingView LoadingView;

        public Text BeianText;

        public Text VersionText;

        public Toggle Agreenment;

        public Button AgreenmentText;

        public Debuger DebugObserver;

        public Image ImageView;

        protected override void Awake()
        {
            // With the filter at Error, Debug calls log only errors and exceptions.
            Debug.logger.filterLogType = LogType.Error;
            // Removing before adding keeps this instance from being subscribed twice.
            Application.logMessageReceived -= OnLogMessageReceived;
            Application.logMessageReceived += OnLogMessageReceived;
            base.Awake();
            VersionText.text = "v2.0.9";
            string host = "gate.example";
            int port = GameConstants.GATE_PORT;
            // The debug observer can redirect to its own server and port; OnDebugChanged repeats
            // the same choice.
            if (DebugObserver.IsDebug)
            {
                host = DebugObserver.DebugServer;
                port = DebugObserver.DebugPort;
            }
            // Initialization happens only the first time; later server changes go through
            // AppContext.ChangeServer.
            if (!AppContext.IsInitialized)
            {
                AppContext.Initialize(GameConstants.VERSION, host, port, "gate.gateHandler.entry");
                //for voice engine
                AppContext.VoiceEngineProvider = () => { return new GCloudVoiceEngine(); };
                PlatformBridgeMessageHandler.Initialize();
            }
            DebugObserver.DebugChanged += OnDebugChanged;
        }
        /// <summary>
        /// Sends each error or exception to the server with context: scene, device, version, local
        /// time to ten-thousandths of a second, player id (empty before login) and window focus,
        /// plus the message and stack trace.
        /// </summary>
        private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception)
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("game", "DorteRen");
                data.Add("scene", AppContext.CurrentSceneName);
                data.Add("deviceType", AppContext.ClientInfo.DeviceType);
                data.Add("deviceModel", AppContext.ClientInfo.DeviceModel);
                data.Add("version", "v2.0.9(" + GameConstants.VERSION + ")");
                data.Add("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:ffff"));
                data.Add("uid", AppContext.CurrentPlayer != null ? AppContext.CurrentPlayer.Id.ToString() : string.Empty);
                data.Add("focus", Application.isFocused.ToString());
                StringBuilder sb = new StringBuilder("日志内容：").AppendLine();
                sb.AppendFormat("condition:{0}", condition).AppendLine();
                sb.AppendFormat("stackTrace:{0}", stackTrace).AppendLine();
                data.Add("log", sb.ToString());
                WelvaBex.Scene.Hall.HallBusiness.PostLog(data);
            }
        }
        private void OnDebugChanged()
        {
            //应用调试服务器配置
            string host = "gate.example";
            int port = GameConstants.GATE_PORT;
            if (DebugObserver.IsDebug)
            {
                host = DebugObserver.DebugServer;
                port = DebugObserver.DebugPort;
            }
            // State is read before ChangeServer, so ConnectServer runs only when the client was
            // not in the Normal state; a connected client is left to ChangeServer.
            bool isConnected = AppContext.NetworkState == NetworkState.Normal;
            AppContext.ChangeServer(host, port);
            if (!isConnected) ConnectServer();
        }

        protected override void Start()
        {
            // base.Start is not called, so the base network check does not run here and
            // ConnectServer handles connecting. Both buttons stay hidden until OnGameInitComplete
            // decides which to show.
            LoginButton.gameObject.SetActive(false);
            GuestButton.gameObject.SetActive(false);
            GuestButton.onClick.AddListener(GuestLogin);
            LoginButton.onClick.AddListener(WechatLogin);

            Agreenment.onValueChanged.AddListener(OnAgreementChanged);
            AgreenmentText.onClick.AddListener(OnAgreementTextClick);

            PlatformBridgeMessageHandler.Current.WeixinAuthCallback += OnWeixinAuthCallback;

            GameManager.Initialize(() =>
            {
                ConnectServer();
            });
        }

        /// <summary>
        /// Shows the loading view and hides the login layout, then connects. The callback runs on
        /// the main thread; on error the box either retries by calling ConnectServer again or quits
        /// the application.
        /// </summary>
        private void ConnectServer()
        {
            LoadingView.Text = "正在连接服务器......";
            if (!LoadingView.gameObject.activeSelf)
            {
                LoadingView.SetActive(true);
            }

            if (LoginLayout.activeSelf)
            {
                LoginLayout.SetActive(false);
            }

            AppContext.Connect((errorMsg) =>
            {
                InvokeOnMainThread(() =>
                {
                    if (!errorMsg.IsNullOrBlank())
                    {

                        LoadingView.SetActive(false);
                        var box = UIMessageBox.ShowMessageBox("错误", errorMsg);
                        box.AddButton("重试", data =>
                        {
                            LoadingView.SetActive(true);
                            ConnectServer();
                        });

                        box.AddButton("取消", data =>
                        {
                            Application.Quit();
                        });
                        return;
                    }

                    InvokeInitGame();
                });
            });
        }

        private void InvokeInitGame()
        {
            LoginBusiness.Init(OnGameInitComplete);
        }

        /// <summary>
        /// On failure the box retries Init without reconnecting, or quits. On success ArenaManager
        /// is initialized before the auto-login below, the guest button hides when the result
        /// reports NoGuest, and the WeChat button appears only when WeChat is installed.
        /// </summary>
        private void OnGameInitComplete(GameInitResult info)
        {
            if (!info.IsSuccess)
            {
                var box = UIMessageBox.ShowMessageBox("错误", info.ErrorMessage);
                box.AddButton("重试", data =>
                {
                    InvokeInitGame();
                });

                box.AddButton("取消", data =>
                {
                    Application.Quit();
                });
                return;
            }

            ArenaManager.Initialize();

            LoginLayout.SetActive(true);
            LoadingView.SetActive(false);
            BeianText.text = info.BeianText;

            GuestButton.gameObject.SetActive(!info.NoGuest);
            LoginButton.gameObject.SetActive(PlatformManager.Current.IsWeixinInstalled);
            //自动登入
            string token = PlayerPrefs.GetString("Token");
            if (!token.IsNullOrBlank())
            {
                InvokeLogin(token, true);
            }
            else
            {
                PlayerPrefs.DeleteKey("Token");
            }
        }

        private void WechatLogin()
        {
            GameManager.PlayButtonSFX();
            PlatformManager.Current.WeixinLogin();
        }

        /// <summary>
        /// A blank value means authorization failed: the login layout returns and the stored token
        /// is removed. Otherwise the value is prefixed, so abc becomes wx:abc, and the login is
        /// marked as not a guest.
        /// </summary>
        private void OnWeixinAuthCallback(string wxValue)
        {
            if (wxValue.IsNullOrBlank())
            {
                UIMessageBox.ShowMessageBox("提示", "微信授权登录失败", "确定");
                LoginLayout.SetActive(true);
                LoadingView.SetActive(false);
                PlayerPrefs.DeleteKey("Token");
                return;
            }
            LoginLayout.SetActive(false);
            LoadingView.SetActive(true);
            var token = string.Format("wx:{0}", wxValue);

            GameManager.IsGuestLogin = false;
            InvokeLogin(token);
        }

        private void GuestLogin()
        {
            GameManager.PlayButtonSFX();
            // With the stored token cleared, OnGameInitComplete finds none on the next start
            // unless one is saved again.
            PlayerPrefs.DeleteKey("Token");

            GameManager.IsGuestLogin = true;
            InvokeLogin(GameManager.GuestToken);
        }

        /// <summary>
        /// On failure the login layout comes back, and the message box appears only for a manual
        /// login. On success the controller starts listening to arena promotion progress, and
        /// OnDestroy removes that handler.
        /// </summary>
        private void InvokeLogin(string token, bool autoLogin = false)
        {
            LoadingView.SetActive(true);
            LoginLayout.SetActive(false);
            LoadingView.Text = "正在登录中......";
            LoginBusiness.Login(token, false, (info) =>
            {
                if (!info.IsSuccess)
                {
                    LoadingView.SetActive(false);
                    LoginLayout.SetActive(true);
                    if (!autoLogin)
                    {
                        UIMessageBox.ShowMessageBox("登录失败", info.ErrorMessage, "确定");
                    }
                    return;

                }
                ArenaManager.PromotionProgressChanged += OnArenaPromotionProgressChanged;
            });
        }

        /// <summary>
        /// Packs the arena id, the Arena table type as an int and the whole progress info into the
        /// scene parameters, then loads GameTableScene through LoadingScene on the main thread.
        /// </summary>
        private void OnArenaPromotionProgressChanged(PromotionProgressInfo info)
        {
            // The info is serialized to JSON only while logging is enabled.
            if (Debug.logger.logEnabled)
            {
                Debug.LogFormat("OnArenaPromotionProgressChanged: {0}", JsonUtils.ToJson(info));
            }

            Dictionary<string, object> dic = new Dictionary<string, object>()
                {
                    {"arenaId",info.ArenaId },
                    {"tableType",(int)GameTableType.Arena},
                    {"data",info}
                };
            InvokeOnMainThread(() =>
            {
                AppContext.LoadScene("GameTableScene", "LoadingScene", dic);
            });
        }

        /// <summary>
        /// The agreement toggle gates both login buttons: unchecked makes them non-interactable.
        /// </summary>
        private void OnAgreementChanged(bool isChecked)
        {
            GameManager.PlayButtonSFX();
            GuestButton.interactable = isChecked;
            LoginButton.interactable = isChecked;
        }

        private void OnAgreementTextClick()
        {
            GameManager.PlayButtonSFX();
            // The day stamp changes the request address once per day; the title image is set only
            // when the window has a HelpWindow component.
            var win = UIWindowController.CreateWindow("HelpWindow", "https://content.example/help/agreement.txt?t=" + DateTime.Now.ToString("yyyyMMdd")).GetComponent<HelpWindow>();
            if (win != null)
            {
                win.SetTitleImage(Resources.Load<Sprite>("Images/xieyi"));
            }
        }

        protected override void OnNetworkReconnected()
        {
            // After a reconnect the Init step runs again and leads back through OnGameInitComplete
            // and its auto-login.
            NetworkHandler.OnNetworkReconnected(r =>
            {
                InvokeInitGame();
            });
        }

        protected override int NotifyUIOnReconnectTimes
        {
            get
            {
                return 0;
            }
        }

        protected override void OnDestroy()
        {
            LoginButton.onClick.RemoveAllListeners();
            GuestButton.onClick.RemoveAllListeners();
            // Checked so that teardown does not dereference a null Current.
            if (PlatformBridgeMessageHandler.Current != null)
            {
                PlatformBridgeMessageHandler.Current.WeixinAuthCallback -= OnWeixinAuthCallback;
            }

            ArenaManager.PromotionProgressChanged -= OnArenaPromotionProgressChanged;
            base.OnDestroy();
        }
    }
}
