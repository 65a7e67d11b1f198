/*
 * Test scene controller that brings up the whole client in Awake. It initializes AppContext
 * against the gate server, registers three game actions and connects; on success it runs
 * LoginBusiness.Init and then a guest login built from the device id. It then creates and starts a
 * voice manager whose event handlers are empty. The public Show methods open named windows.
 */
using SoldaRex;
using WelvaBex.GameAction;
using WelvaBex.Scene.Hall;
using WelvaBex.Scene.Login;
using WelvaBex.Voice;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace WelvaBex.Scene
{
    /// <summary>
    /// scene同步加载
    /// </summary>
    public class LanzhouleiTest : SceneBaseController
    {
        SoldaRex.Voice.VoiceManager mVoiceManager;

        protected override void Awake()
        {
            base.Awake();
            AppContext.Initialize(GameConstants.VERSION, "gate.example", GameConstants.GATE_PORT, "gate.gateHandler.entry");
            // Each Register call maps an action name to the type that handles it; Goto below only
            // logs when invoked.
            SoldaRex.GameActions.GameActionHandler.Register("toast", typeof(GameToastData));
            SoldaRex.GameActions.GameActionHandler.Register("refreshPlayer", typeof(GameAction.RefreshPlayer));
            SoldaRex.GameActions.GameActionHandler.Register("goto", typeof(Goto));

            // Success is signalled by a blank message; any other message is only logged, and no
            // login follows.
            AppContext.Connect((errMsg) =>
            {
                if (!errMsg.IsNullOrBlank())
                {
                    Debug.Log(errMsg);
                }
                else
                {
                    // Init and Login run on the main thread, Login only after Init reports back,
                    // and the login result is only logged.
                    InvokeOnMainThread(() =>
                    {
                        LoginBusiness.Init(initResult =>
                        {

                            // Builds the guest token from the device id: for device id abc the
                            // token is guest:abc.
                            LoginBusiness.Login(string.Format("guest:{0}", AppContext.ClientInfo.DeviceId), false, loginResult =>
                             {
                                 Debug.Log("登录：" + loginResult.IsSuccess);
                             });
                        });
                    });
                }
            });

            // mVoiceManager is created here when it does not exist yet.
            if (mVoiceManager == null)
            {
                var settings = AppContext.GetValue<GameSettings>("Game.Settings", null);
                // The voice app id and key come from the Game.Settings value; the engine is
                // started only after every handler below is attached.
                mVoiceManager = SoldaRex.Voice.VoiceManager.CreateInstance(settings.VoiceAppId, settings.VoiceAppKey, "open");
                mVoiceManager.Starting += MVoiceManager_Starting;
                mVoiceManager.Started += MVoiceManager_Started;
                mVoiceManager.Downloaded += MVoiceManager_Downloaded;
                mVoiceManager.VoicePlayStart += MVoiceManager_VoicePlayStart; ;
                mVoiceManager.VoicePlayEnd += MVoiceManager_VoicePlayEnd;
                mVoiceManager.StartVoiceEngine();
            }

            mVoiceManager.DownloadVoiceMessage(string.Empty);
        }

        private void MVoiceManager_VoicePlayEnd(string fileId)
        {

        }

        private void MVoiceManager_VoicePlayStart(string fileId)
        {

        }

        private void MVoiceManager_Downloaded(bool success, string fileId, string filePath)
        {

        }

        private void MVoiceManager_Uploaded(bool success, string fileId, string filePath)
        {

        }

        private void MVoiceManager_Starting()
        {

        }

        private void MVoiceManager_Started(bool obj)
        {

        }

        public class Goto : SoldaRex.GameActions.ActionBase
        {
            public override void Invoke()
            {
                Debug.Log("goto.............................");
            }
        }

        /// <summary>
        /// These pass UIWindowState.Show, except the recharge window, which uses the default state.
        /// </summary>
        public void ShowHistoryWindow()
        {
            UIWindowController.CreateWindow("HistoryWindow", UIWindowState.Show);
        }

        public void ShowTaskWindow()
        {
            UIWindowController.CreateWindow("TaskWindow", UIWindowState.Show);
        }

        public void ShowCreateGameWindow()
        {
            UIWindowController.CreateWindow("CreateRoomWindow", UIWindowState.Show);
        }

        public void ShowJoinGameWindow()
        {
            UIWindowController.CreateWindow("JoinRoomWindow", UIWindowState.Show);
        }

        public void ShowRechargeWindow()
        {
            UIWindowController.CreateWindow("RechargeWindow");
        }
    }
}
