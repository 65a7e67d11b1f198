/*
 * Hidden developer switch that points the client at a custom game server. Taps sent to OnKeyClick
 * build a rolling code, and when it equals KEY a password window opens with OnCheckDebuger as its
 * callback. A correct password toggles debug mode. Turning it on shows an input layout whose
 * confirm or preset button stores a server and port, then OnDebugChanged refreshes the banner and
 * raises DebugChanged. The flag, server and port live in PlayerPrefs, so they survive restarts,
 * and any path that ends on LIVE_SERVER switches debug mode back off.
 */
using SoldaRex;
using System;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex {
    public sealed class Debuger : MonoBehaviour
    {
        /// <summary>
        /// Compared exactly with the string passed to OnCheckDebuger.
        /// </summary>
        private const string PASSWORD = "DEBUG_PASSWORD";
        /// <summary>
        /// Tap sequence that opens the password window; its length also caps the rolling buffer in
        /// OnKeyClick.
        /// </summary>
        private const string KEY = "12121123";
        private const string KEY_ENABLED = "DEBUG";
        private const string KEY_SERVER = "DEBUG.SERVER";
        private const string KEY_PORT = "DEBUG.PORT";
        private const string LIVE_SERVER = "game-gate.example";

        public GameObject DebugInfo;
        public Text DebugText;
        public GameObject InputLayout;
        public InputField IpField;

        /// <summary>
        /// Rolling buffer of the most recent taps, never longer than KEY.
        /// </summary>
        string mKeyValue = string.Empty;
        /// <summary>
        /// Built once in Awake so the same delegate is handed to each password window.
        /// </summary>
        Action<string> mAction;

        public event Action DebugChanged;

        /// <summary>
        /// Stored as 1 or 0; an absent key reads as 0, so debug mode starts off.
        /// </summary>
        public bool IsDebug
        {
            get
            {
                return PlayerPrefs.GetInt(KEY_ENABLED, 0) == 1;
            }
            private set
            {
                PlayerPrefs.SetInt(KEY_ENABLED, value ? 1 : 0);
            }
        }

        public string DebugServer
        {
            get
            {
                return PlayerPrefs.GetString(KEY_SERVER);
            }
            private set
            {
                PlayerPrefs.SetString(KEY_SERVER, value);
            }
        }

        /// <summary>
        /// A port of 0 means no debug server is set; Awake treats it as invalid.
        /// </summary>
        public int DebugPort
        {
            get
            {
                return PlayerPrefs.GetInt(KEY_PORT, 0);
            }
            private set
            {
                PlayerPrefs.SetInt(KEY_PORT, value);
            }
        }

        void Awake()
        {
            mAction = new Action<string>(OnCheckDebuger);
            if(IsDebug)
            {
                // A saved flag is kept only with a non-blank server, a non-zero port and a server
                // other than LIVE_SERVER; otherwise it is reset.
                if(DataValidator.IsNullOrBlank(DebugServer) || DebugPort == 0 || DebugServer == LIVE_SERVER)
                {
                    IsDebug = false;
                }
            }
            DebugInfo.SetActive(IsDebug);
            DebugText.text = string.Format("DEBUG - {0}:{1}", DebugServer, DebugPort);
        }

        private void OnCheckDebuger(string s)
        {
            // A wrong password returns without hiding the password window or changing the mode.
            if(s != PASSWORD)
            {
                return;
            }
            UIWindowController.SetWindowState("JoinRoomWindow", UIWindowState.Hide, null, null);
            // Turning on only reveals the input layout; the server is chosen and OnDebugChanged
            // runs later from OnConfirmClick or OnDebugServerClick. Turning off clears server and
            // port, so OnDebugChanged then deletes all three keys.
            IsDebug = !IsDebug;
            if(IsDebug)
            {
                InputLayout.SetActive(true);
            }
            else
            {
                DebugServer = string.Empty;
                DebugPort = 0;
                InputLayout.SetActive(false);
                OnDebugChanged();
            }
        }

        private void OnDebugChanged()
        {
            // Pointing at LIVE_SERVER counts as not debugging, which is how rejected input in
            // OnConfirmClick ends up switching the mode off.
            if(IsDebug && DebugServer == LIVE_SERVER)
            {
                IsDebug = false;
            }
            DebugInfo.SetActive(IsDebug);
            if (IsDebug)
                DebugText.text = string.Format("DEBUG - {0}:{1}", DebugServer, DebugPort);
            else
            {
                // The keys are removed rather than set to defaults, so later reads fall back to
                // the PlayerPrefs defaults.
                PlayerPrefs.DeleteKey(KEY_ENABLED);
                PlayerPrefs.DeleteKey(KEY_SERVER);
                PlayerPrefs.DeleteKey(KEY_PORT);
            }
            // Raised on every call, whether the mode ended up on or off.
            if (DebugChanged != null)
                DebugChanged();
        }


        public void OnKeyClick(string key)
        {
            // A blank key resets the sequence.
            if(DataValidator.IsNullOrBlank(key))
            {
                mKeyValue = string.Empty;
                return;
            }

            // Only the last KEY.Length taps are kept. KEY has 8 characters, so a 9th tap drops the
            // oldest, and a correct sequence still matches after stray taps.
            mKeyValue += key;
            if(mKeyValue.Length > KEY.Length)
            {
                mKeyValue = mKeyValue.Substring(mKeyValue.Length - KEY.Length);
            }

            if (mKeyValue == KEY)
            {
                UIWindowController.CreateWindow("JoinRoomWindow", mAction, null);
            }
        }

        public void OnDebugServerClick()
        {
            IsDebug = true;
            // Preset server and port. The flag is set before OnDebugChanged runs, so the banner
            // shows these values.
            DebugServer = "203.0.113.10";
            DebugPort = 8200;
            InputLayout.SetActive(false);
            OnDebugChanged();
        }

        public void OnConfirmClick()
        {
            string data = IpField.text;
            string[] ipArray = data.Split(new char[] { ':', ' ', ',' });
            if (ipArray.Length > 1)
            {
                DebugServer = ipArray[0].Trim();
                // 8200 is passed alongside the text as the default port.
                DebugPort = DataConverter.ToInt(ipArray[1], 8200);
            }
            else
            {
                DebugServer = ipArray[0].Trim();
                DebugPort = 8200;
            }

            // IPCheck accepts only dotted IPv4 text, so a blank entry or a host name becomes
            // LIVE_SERVER, and OnDebugChanged then turns debug mode off.
            if (DataValidator.IsNullOrBlank(DebugServer) || !IPCheck(DebugServer))
                DebugServer = LIVE_SERVER;
            else
            {
                if (!IPAddress.TryParse(DebugServer, out _))
                {
                    try
                    {
                        IPAddress ip = null;
                        // Keeps the last IPv4 or IPv6 address in the list. If there is none, or
                        // the lookup throws, the server falls back to LIVE_SERVER.
                        IPAddress[] ips = Dns.GetHostEntry(DebugServer).AddressList;
                        foreach (IPAddress item in ips)
                        {
                            if (item.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 || item.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                ip = item;
                        }
                        if (ip == null)
                            DebugServer = LIVE_SERVER;
                    }
                    catch
                    {
                        DebugServer = LIVE_SERVER;
                    }
                }

            }
            // Set unconditionally; OnDebugChanged undoes it when the server is LIVE_SERVER.
            IsDebug = true;
            InputLayout.SetActive(false);
            OnDebugChanged();
        }

        public void OnDebugInfoClick()
        {
            InputLayout.SetActive(true);
        }

        static bool IPCheck(string IP)
        {
            return Regex.IsMatch(IP, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");
        }

    }

}
