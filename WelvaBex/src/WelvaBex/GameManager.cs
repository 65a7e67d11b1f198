/*
 * Holds game-wide settings, sound helpers, table history and the window data types used by game
 * actions. Initialize maps action names to handler classes in GameActionHandler and reads the
 * vibrate setting from PlayerPrefs. It then preloads audio, and it marks itself initialized only
 * when that preload calls back. Sound settings and effects pass through to AudioManager. The
 * recent-table history is a static list that is loaded from PlayerPrefs on first use and saved
 * back as JSON after each change. GameToastData and MessageBoxData are registered under "toast"
 * and "msgbox", and their Invoke hands the object to the toast controller or the message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaRex;
using SoldaRex.GameActions;
using SoldaRex.PlatformBridge;
using SoldaRex.Voice;
using WelvaBex;
using WelvaBex.Scene.GameTable;
using WelvaBex.Scene.Hall;
using WelvaBex.Scene.Login;
using Newtonsoft.Json;
using UnityEngine;

namespace WelvaBex
{
    public static class GameManager
    {
        /// <summary>
        /// PlayerPrefs key that stores vibration as 1 or 0; a key that was never written reads back
        /// as -1 in Initialize.
        /// </summary>
        const string KEY_VIBRATE = "soldarex.game.vibrate";

        /// <summary>
        /// Set only inside the audio preload callback, so until that callback has run, another call
        /// to Initialize does not take the early return.
        /// </summary>
        private static bool mIsInitialized;
        private static bool mEnableVibrate;
        /// <summary>
        /// Lazy cache of the history list: null until GetHistoryTables first runs, then shared and
        /// changed in place by AddHistoryTable and RemoveHistoryTable.
        /// </summary>
        private static List<HistoryTableInfo> mHistoryTables;

        public static event Action Reconnected;
        /// <summary>
        /// NetworkHandler calls this after the network comes back; the null check skips the call
        /// when nothing is subscribed.
        /// </summary>
        public static void OnReconnected()
        {
            if (Reconnected != null)
                Reconnected();
        }
        public static event Action ReLoginSuccess;
        public static void OnReLoginSuccess()
        {
            if (ReLoginSuccess != null)
                ReLoginSuccess();
        }

        /// <summary>
        /// The callback runs at once if setup already finished; otherwise it runs after the audio
        /// preload completes and background music has started.
        /// </summary>
        public static void Initialize(Action callback = null)
        {
            if (mIsInitialized)
            {
                if (callback != null)
                    callback();
                return;
            }

            // Each call maps an action name to the class used for it; the first two are the toast
            // and message box types declared in this file.
            GameActionHandler.Register("msgbox", typeof(MessageBoxData));
            GameActionHandler.Register("toast", typeof(GameToastData));
            GameActionHandler.Register("refreshPlayer", typeof(WelvaBex.GameAction.RefreshPlayer));
            GameActionHandler.Register("buyCard", typeof(WelvaBex.GameAction.BuyCard));
            GameActionHandler.Register("buyLongdou", typeof(WelvaBex.GameAction.BuyLongdou));
            GameActionHandler.Register("bindParentId", typeof(WelvaBex.GameAction.BindParentId));
            GameActionHandler.Register("bindPhone", typeof(WelvaBex.GameAction.BindPhone));
            GameActionHandler.Register("realNameAuth", typeof(WelvaBex.GameAction.RealNameAuth));
            GameActionHandler.Register("friendGame", typeof(WelvaBex.GameAction.FriendGame));
            GameActionHandler.Register("arenaGame", typeof(WelvaBex.GameAction.ArenaGame));
            GameActionHandler.Register("freeMatchingGame", typeof(WelvaBex.GameAction.FreeMatchingGame));

            //振动
            var vibrate = PlayerPrefs.GetInt(KEY_VIBRATE, -1);
            // A missing key gives -1, and -1 != 0, so vibration is on by default and only a stored
            // 0 turns it off; the setter writes the result straight back, so the first launch
            // stores 1.
            EnableVibrate = vibrate != 0;

            VoiceManager.ClearCache();
            // The preload completes through a callback, so the initialized flag, the music and the
            // caller's callback all wait for it.
            AudioManager.PreLoad("Audio", () =>
                {
                    mIsInitialized = true;
                    AudioManager.PlayBackgroundMusic("Background");
                    if (callback != null)
                        callback();
                });
        }

        /// <summary>
        /// 是否是游客登录
        /// </summary>
        public static bool IsGuestLogin { get; set; }

        public static string GuestToken
        {
            // The token is the device id prefixed with "guest:"; NetworkHandler uses it instead of
            // the saved token when IsGuestLogin is true.
            get { return string.Format("guest:{0}", AppContext.ClientInfo.DeviceId); }
        }

        /// <summary>
        /// 是否开启震动
        /// </summary>
        public static bool EnableVibrate
        {
            get
            {
                return mEnableVibrate;
            }
            set
            {
                mEnableVibrate = value;
                // Every assignment is persisted at once, including the one made in Initialize.
                PlayerPrefs.SetInt(KEY_VIBRATE, value ? 1 : 0);
            }
        }

        /// <summary>
        /// 是否开启背景音
        /// </summary>
        public static bool EnableBackgroundMusic
        {
            // No local state; the value lives in AudioManager.
            get { return AudioManager.EnableBackgroundMusic; }
            set { AudioManager.EnableBackgroundMusic = value; }
        }
        /// <summary>
        /// 是否开启音效
        /// </summary>
        public static bool EnableSFX
        {
            get { return AudioManager.EnableSFX; }
            set { AudioManager.EnableSFX = value; }
        }
        /// <summary>
        /// 播放按钮按下的音效
        /// </summary>
        public static void PlayButtonSFX()
        {
            AudioManager.PlaySFX("ButtonClick");
        }
        /// <summary>
        /// 播放牌点击声音
        /// </summary>
        public static void PlayPokerClickSFX()
        {
            AudioManager.PlaySFX("PokerClick");
        }
        /// <summary>
        /// 播放发牌声音
        /// </summary>
        public static void PlayPokerSendSFX()
        {
            AudioManager.PlaySFX("PokerSend");
        }

        /// <summary>
        /// The getter has a side effect: with no current player outside LoginScene, it loads
        /// LoginScene and returns false. With no player while already on LoginScene, it returns
        /// true.
        /// </summary>
        public static bool IsLogin
        {
            get
            {
                if (AppContext.CurrentPlayer == null && AppContext.CurrentSceneName != "LoginScene")
                {
                    AppContext.LoadScene("LoginScene");
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 播放牌声音
        /// </summary>
        public static void PlayAudio(this UI.Pokers.Poker poker, Genders gender = default(Genders))
        {
            // Does nothing for a null card or when sound effects are off.
            if (poker == null || !EnableSFX)
                return;

            // The name is built from "Poker", the type, the number and the gender name, with the
            // number left out for King. For example, a non-King card adds its Number between the
            // type and the gender, while a King gives "PokerKing" plus the gender.
            var file = string.Format("Poker{0}{1}{2}",
                poker.Type, poker.Type == UI.Pokers.PokerType.King ? string.Empty : poker.Number.ToString(), gender);
            // Unknow cards play nothing, although their name is still built.
            if (poker.Type != UI.Pokers.PokerType.Unknow)
                AudioManager.PlaySFX(file);
        }

        /// <param name="isKing">是否王牌（癞子牌）</param>
        public static void PlayAudio(this WaitforActionType type, bool isKing, Genders gender = default(Genders), bool isDoubleGang = false)
        {
            if (!EnableSFX)
                return;

            string file = null;
            switch (type)
            {
                case WaitforActionType.Chow:
                    // Next(1, 3) returns 1 or 2, so each call picks one of two sound variants;
                    // Pong below works the same way.
                    file = string.Format("GameChow{0}{1}", new System.Random().Next(1, 3), gender);
                    break;
                case WaitforActionType.Pong:
                    file = string.Format("GamePong{0}{1}", new System.Random().Next(1, 3), gender);
                    break;
                case WaitforActionType.Kong:
                    // The placeholders are reordered, so the Kong or Multikong word comes first,
                    // then the gender, then "King" when isKing is set. For example, isDoubleGang
                    // false and isKing true give "GameKong", the gender name, then "King".
                    file = string.Format("Game{1}{0}{2}", gender, isDoubleGang ? "Multikong" : "Kong", isKing ? "King" : string.Empty);
                    break;
                case WaitforActionType.Win:
                    file = string.Format("GameWin{0}", gender);
                    break;
                case WaitforActionType.StaleSelfDrawnPong:
                    file = string.Format("GameStaleSelfDrawnPong{0}{1}", gender, isKing ? "King" : string.Empty);
                    break;
                case WaitforActionType.SelfDrawnPong: //可以自摸
                    file = string.Format("GameSelfDrawnPong{0}{1}", gender, isKing ? "King" : string.Empty);
                    break;
                case WaitforActionType.SelfDrawnKong:
                    // A double gang reuses the Multikong sound names instead of SelfDrawnKong.
                    if (isDoubleGang)
                        file = string.Format("GameMultikong{0}{1}", gender, isKing ? "King" : string.Empty);
                    else
                        file = string.Format("GameSelfDrawnKong{0}{1}", gender, isKing ? "King" : string.Empty);
                    break;
                // Stake, like any type without a case, leaves file null, so no effect is chosen.
                case WaitforActionType.Stake:
                    break;
            }
            if (!file.IsNullOrBlank())
                AudioManager.PlaySFX(file);
        }

        /// <summary>
        /// Moves the table to the front, drops older entries with the same id and keeps at most
        /// five. For example, adding C to [A,B,C,D,E] gives [C,A,B,D,E]. Adding F to [A,B,C,D,E]
        /// gives [F,A,B,C,D,E], which is trimmed to [F,A,B,C,D].
        /// </summary>
        public static void AddHistoryTable(string id, string title)
        {
            var info = new HistoryTableInfo { Id = id, Title = title };
            var data = GetHistoryTables();
            data.RemoveAll(x => x.Id == id);
            data.Insert(0, info);
            #region [ +限制记录数5条 ]
            if (data.Count > 5)
                data.RemoveRange(5, data.Count - 5);
            #endregion

            // Saves the cached list itself under the same key that GetHistoryTables reads.
            PlayerPrefs.SetString("Game.History.Tables", data.ToJson());
        }
        /// <summary>
        /// Removes every entry with the id and rewrites the stored JSON even when nothing matched.
        /// </summary>
        public static void RemoveHistoryTable(string id)
        {
            var data = GetHistoryTables();
            data.RemoveAll(x => x.Id == id);
            PlayerPrefs.SetString("Game.History.Tables", data.ToJson());
        }

        /// <summary>
        /// Returns the cached list itself, so callers who change it change the cache. Such changes
        /// are stored only at the next add or remove.
        /// </summary>
        public static List<HistoryTableInfo> GetHistoryTables()
        {
            if (mHistoryTables == null)
            {
                var json = PlayerPrefs.GetString("Game.History.Tables");
                if (!json.IsNullOrBlank())
                    mHistoryTables = json.FromJson<List<HistoryTableInfo>>();
                // Falls back to an empty list when nothing was stored or the JSON gives null.
                if (mHistoryTables == null)
                    mHistoryTables = new List<HistoryTableInfo>();
            }
            return mHistoryTables;
        }


        /// <summary>
        /// 充值回调
        /// </summary>
        public static void Payment(ProductType type, string value)
        {
            var channels = (PlayerPrefs.GetString("paymentChannels") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(DataConverter.ToEnum<PaymentChannel>);
            // The product type and value reach PayWindow as its window data.
            var data = new PayParamInfo { Type = type, Value = value };
            UIWindowController.CreateWindow("PayWindow", data);
        }

        //处理代理ID
        public static void AnalyzeAgentId()
        {
            var parentId = PlayerPrefs.GetString("parentId");
            UnityEngine.Debug.LogFormat("当前绑定的邀请码：{0}", parentId);
            // A blank, "0" or "-99" parentId counts as not bound. "-99" stops the empty bind
            // window from opening, but an invite code found on the clipboard still opens it.
            if (parentId.IsNullOrBlank() || parentId == "0" || parentId == "-99")
            {
                #region [ ~读取剪切板中的邀请码 ]
                var clipboard = PlatformManager.Current.GetClipboard();
                if (clipboard.IsNullOrBlank())
                {
                    if (parentId != "-99")
                        UIWindowController.CreateWindow("BindParentIdWindow");
                    return;
                }

                // The whole clipboard must be digits inside square brackets. For example,
                // "[12345]" matches, and Substring(1, 7 - 2) strips the brackets to give "12345",
                // which is passed to the window.
                var match = System.Text.RegularExpressions.Regex.Match(clipboard, "^\\[\\d+\\]$");
                if (match.Success)
                {
                    var id = match.Value.Substring(1, match.Value.Length - 2);
                    UIWindowController.CreateWindow("BindParentIdWindow", id);
                }
                else if (parentId != "-99")
                    UIWindowController.CreateWindow("BindParentIdWindow");
                #endregion
            }
        }

        /// <summary>
        /// Linear search that returns the first player with the id, or null when the list is blank
        /// or no player has the id.
        /// </summary>
        public static TablePlayer FindPlayerById(this IList<TablePlayer> players, int id)
        {
            if (players.IsNullOrBlank())
                return null;
            foreach (var p in players)
                if (p.Id == id)
                    return p;
            return null;
        }

        /// <summary>
        /// Same search as above, over camera players.
        /// </summary>
        public static CameraPlayerInfo FindPlayerById(this IList<CameraPlayerInfo> players, int id)
        {
            if (players.IsNullOrBlank())
                return null;
            foreach (var p in players)
                if (p.Id == id)
                    return p;
            return null;
        }
    }
}

/// <summary>
/// Registered as "toast"; the "duration" and "text" JSON keys fill LifeTime and Content. The
/// parameterless defaults are target -1, which means the front window, and a 2-second lifetime.
/// </summary>
public class GameToastData : IGameAction
{
    public GameToastData()
    {
        TargetControllerId = -1;
        LifeTime = 2f;
    }
    /// <summary>
    /// Does not chain to the default constructor, so it sets all three values itself.
    /// </summary>
    public GameToastData(int controllerId, float duration, string content)
    {
        TargetControllerId = controllerId;
        LifeTime = duration;
        Content = content;
    }
    /// <summary>
    /// Chains to the default constructor, so the target stays -1.
    /// </summary>
    public GameToastData(string content, float duration)
        : this()
    {
        LifeTime = duration;
        Content = content;
    }
    public GameToastData(string content)
        : this()
    {
        Content = content;
    }
    public GameToastData(int controllerId, string content)
        : this()
    {
        TargetControllerId = controllerId;
        Content = content;
    }

    /// <summary>
    /// 目标窗口ID，当为-1时显示到最前面的UIWindow上
    /// </summary>
    public int TargetControllerId { get; set; }
    /// <summary>
    /// 时间
    /// </summary>
    [JsonProperty("duration")]
    public float LifeTime { get; set; }
    /// <summary>
    /// 内容
    /// </summary>
    [JsonProperty("text")]
    public string Content { get; set; }

    /// <summary>
    /// Hands this toast to UIGameToastController to show.
    /// </summary>
    public void Invoke()
    {
        UIGameToastController.AddToast(this);
    }

    /// <summary>
    /// 类型
    /// </summary>
    public string Type { get; set; }
}

/// <summary>
/// Registered as "msgbox". Every constructor starts from the defaults: an empty button list, font
/// size 32, no pivot and cancelable.
/// </summary>
public class MessageBoxData : IGameAction
{
    public MessageBoxData()
    {
        Buttons = new List<MessageBoxButtonData>();
        FontSize = 32;
        Povit = PovitType.None;
        Cancelable = true;
    }
    public MessageBoxData(string title, string message)
        : this()
    {
        Title = title;
        Message = message;
    }
    public MessageBoxData(string title, string message, params MessageBoxButtonData[] buttons)
        : this()
    {
        Title = title;
        Message = message;
        if (buttons != null)
            Buttons.AddRange(buttons);
    }
    /// <summary>
    /// Only this constructor creates CancelData, holding cancelUrl in its Url; the others leave
    /// CancelData null.
    /// </summary>
    public MessageBoxData(string title, string message, bool cancelable, string cancelUrl, params MessageBoxButtonData[] buttons)
        : this()
    {
        Title = title;
        Message = message;
        Cancelable = cancelable;
        CancelData = new MessageBoxButtonData();
        CancelData.Url = cancelUrl;
        if (buttons != null)
            Buttons.AddRange(buttons);
    }
    /// <summary>
    /// Each name becomes a button with AutoClick 0 and no callback or url.
    /// </summary>
    public MessageBoxData(string title, string message, params string[] btnNames)
        : this()
    {
        Title = title;
        Message = message;
        if (btnNames != null)
            foreach (var name in btnNames)
                Buttons.Add(new MessageBoxButtonData(name));
    }

    /// <summary>
    /// 标题
    /// </summary>
    [JsonProperty("title")]
    public string Title { get; set; }
    /// <summary>
    /// 消息内容
    /// </summary>
    [JsonProperty("content")]
    public string Message { get; set; }
    /// <summary>
    /// 消息按钮，可定义多个按钮
    /// </summary>
    [JsonProperty("buttons")]
    public List<MessageBoxButtonData> Buttons { get; set; }
    /// <summary>
    /// 是否允许取消此消息
    /// </summary>
    [JsonProperty("closeable")]
    public bool Cancelable { get; set; }
    /// <summary>
    /// 点击右上角的关闭按钮执行的操作
    /// </summary>
    [JsonProperty("onClosed")]
    public string CancelAction { get; set; }
    /// <summary>
    /// 消息类型
    /// </summary>
    [JsonProperty("type")]
    public string Type { get; private set; }

    /// <summary>
    /// 取消时的按钮
    /// </summary>
    public MessageBoxButtonData CancelData { get; set; }
    /// <summary>
    /// 消息内容的字体大小
    /// </summary>
    public float FontSize { get; set; }
    /// <summary>
    /// 消息框默认位置
    /// </summary>
    public PovitType Povit { get; set; }
    /// <summary>
    /// Set by code outside this class; SetMaskEnabled needs it to find the mask.
    /// </summary>
    public UIWindow Window { get; set; }

    public void Invoke()
    {
        UIMessageBox.ShowMessageBox(this);
    }

    /// <summary>
    /// Turns the EventTrigger on the window's mask on or off. It returns quietly if the window, the
    /// mask or the trigger is missing.
    /// </summary>
    public void SetMaskEnabled(bool enabled)
    {
        if (Window == null || Window.Mask == null)
            return;
        var eventTrigger = Window.Mask.GetComponent<UnityEngine.EventSystems.EventTrigger>();
        if (eventTrigger == null)
            return;
        eventTrigger.enabled = enabled;
    }

    /// <summary>
    /// Each AddButton overload returns this, so calls can be chained.
    /// </summary>
    public MessageBoxData AddButton(MessageBoxButtonData data)
    {
        Buttons.Add(data);
        return this;
    }

    public MessageBoxData AddButton(string name, Action<MessageBoxButtonData> callBack)
    {
        Buttons.Add(new MessageBoxButtonData(name, callBack));
        return this;
    }
    public MessageBoxData AddButton(string name, string url)
    {
        Buttons.Add(new MessageBoxButtonData(name, url));
        return this;
    }
    public MessageBoxData AddButton(string name)
    {
        Buttons.Add(new MessageBoxButtonData(name, 0));
        return this;
    }
}

/// <summary>
/// Every constructor sets Width to 121 and CloseBoxOnClick to true; the JSON keys fill the text,
/// autoClick, click, type and closeable values.
/// </summary>
public class MessageBoxButtonData
{
    public MessageBoxButtonData()
    {
        Width = 121;
        CloseBoxOnClick = true;
    }
    public MessageBoxButtonData(string name, int autoClick = 0)
    {
        Width = 121;
        Name = name;
        AutoClick = autoClick;
        CloseBoxOnClick = true;
    }
    public MessageBoxButtonData(string name, Action<MessageBoxButtonData> callBack, int autoClick = 0)
    {
        Width = 121;
        Name = name;
        CallBack = callBack;
        AutoClick = autoClick;
        CloseBoxOnClick = true;
    }
    public MessageBoxButtonData(string name, string url, int autoClick = 0)
    {
        Width = 121;
        Name = name;
        Url = url;
        AutoClick = autoClick;
        CloseBoxOnClick = true;
    }

    /// <summary>
    /// 按钮的文本
    /// </summary>
    [JsonProperty("text")]
    public string Name { get; set; }
    /// <summary>
    /// 按钮的Action参数
    /// </summary>
    public string Url { get; set; }
    public string Session { get; set; }
    /// <summary>
    /// 宽度
    /// </summary>
    public float Width { get; set; }
    /// <summary>
    /// 自动点击
    /// </summary>
    [JsonProperty("autoClick")]
    public int AutoClick { get; set; }
    [JsonProperty("click")]
    public string clickAction { get; set; }
    [JsonProperty("type")]
    public ButtonType ButtonType { get; set; }
    /// <summary>
    /// 点击此按钮是否关闭消息框
    /// </summary>
    [JsonProperty("closeable")]
    public bool CloseBoxOnClick { get; set; }

    public object Tag { get; set; }

    public Action<MessageBoxButtonData> CallBack { get; set; }
    public ActionData Action { get; set; }
}

/// <summary>
/// 按钮名字说明
/// </summary>
public class ButtonDescData
{
    /// <summary>
    /// Plain holder; Width stays 0 unless the four-argument constructor is used.
    /// </summary>
    public ButtonDescData()
    {
    }

    public ButtonDescData(string name, string url)
    {
        Name = name;
        Url = url;
    }

    public ButtonDescData(string name, string url, string desc)
    {
        Name = name;
        Url = url;
        Desc = desc;
    }


    public ButtonDescData(string name, string url, string desc, int width)
    {
        Name = name;
        Url = url;
        Desc = desc;
        Width = width;
    }

    public string Name { get; set; }
    public string Url { get; set; }
    public string Desc { get; set; }
    public int Width { get; set; }

}

/// <summary>
/// 按钮组弹出框-数据
/// </summary>
public class ButtonGroupWindowData
{
    /// <summary>
    /// Makes sure buttons is never null; WindowWidth starts at 0 and CanCancel at false.
    /// </summary>
    public ButtonGroupWindowData()
    {
        buttons = new List<ButtonDescData>();
    }

    /// <summary>
    /// 标题
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// 取消时的路径
    /// </summary>
    public string CancelAction { get; set; }

    /// <summary>
    /// 窗口宽度
    /// </summary>
    public int WindowWidth { get; set; }

    /// <summary>
    /// 是否可以取消
    /// </summary>
    public bool CanCancel { get; set; }

    /// <summary>
    /// 按钮描述列表
    /// </summary>
    public List<ButtonDescData> buttons { get; set; }
}
