/*
 * Holds a fixed table of twelve quick-chat entries, each pairing a sound file name with the text
 * shown for it, under keys such as "M1" and "F1". PlayChatSound looks an id up in that table and
 * passes the entry's sound file name to AudioManager.PlaySFX. GetAllSoundKey returns the same keys
 * so callers can list them.
 */
using SoldaRex;
using System.Collections.Generic;

/// <summary>
/// 聊天
/// </summary>
public class GameChatController
{
    public GameChatController()
    {   
        // Dictionary.Add throws on a duplicate key, so each new entry needs a key not used above.
        // The M and F entries reuse the same texts and differ only in their sound file.
        SoundDatas = new Dictionary<string, PlayerChatData>();
        SoundDatas.Add("M1", new PlayerChatData() { SoundFileName = "Chat1Male", Text = "小心了哦~" });
        SoundDatas.Add("M2", new PlayerChatData() { SoundFileName = "Chat2Male", Text = "莫点炮哦~" });
        SoundDatas.Add("M3", new PlayerChatData() { SoundFileName = "Chat3Male", Text = "安全安全。" });
        SoundDatas.Add("M4", new PlayerChatData() { SoundFileName = "Chat4Male", Text = "少翻点醒得不得？" });
        SoundDatas.Add("M5", new PlayerChatData() { SoundFileName = "Chat5Male", Text = "不好意思，电话刚才..." });
        SoundDatas.Add("M6", new PlayerChatData() { SoundFileName = "Chat6Male", Text = "动作快点！" });
        SoundDatas.Add("F1", new PlayerChatData() { SoundFileName = "Chat1Female", Text = "小心了哦~" });
        SoundDatas.Add("F2", new PlayerChatData() { SoundFileName = "Chat2Female", Text = "莫点炮哦~" });
        SoundDatas.Add("F3", new PlayerChatData() { SoundFileName = "Chat3Female", Text = "安全安全。" });
        SoundDatas.Add("F4", new PlayerChatData() { SoundFileName = "Chat4Female", Text = "少翻点醒得不得？" });
        SoundDatas.Add("F5", new PlayerChatData() { SoundFileName = "Chat5Female", Text = "不好意思，电话刚才..." });
        SoundDatas.Add("F6", new PlayerChatData() { SoundFileName = "Chat6Female", Text = "动作快点！" });
    }

    public Dictionary<string, PlayerChatData> SoundDatas { get; private set; }

    public void PlayChatSound(string id) 
    {
        // An unknown id plays nothing.
        if (SoundDatas.ContainsKey(id))
        {
            AudioManager.PlaySFX(SoundDatas[id].SoundFileName);
        }
    }
    internal IEnumerable<string> GetAllSoundKey()
    {
        return SoundDatas.Keys;
    }
}

public class PlayerChatData {

    public PlayerChatData()
    {       
    }

    public string SoundFileName { get; set; }

    public string Text { get; set; }
}
