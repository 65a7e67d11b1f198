/*
 * Builds one clickable item per preset chat phrase that matches the current player's gender. When
 * an item is tapped, the phrase is shown over the local player, its sound plays, the window hides
 * and a chat action is sent to the table. The table comes from SetWindowData, so that must run
 * before any phrase is tapped, because the click handler uses CurrentTable.
 */
using SoldaRex;
using WelvaBex;
using WelvaBex.Scene.GameTable;
using WelvaBex.UIs.Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 聊天时的窗口。
/// </summary>
public class ChatWindow : MonoBehaviour
{
    /// <summary>
    /// 获取或设置容器视图。
    /// </summary>
    public GameObject ChatGroup;

    /// <summary>
    /// 获取或设置聊天的游戏视图。
    /// </summary>
    private GameTable CurrentTable;

    /// <summary>
    /// 获取或设置聊天的玩家。
    /// </summary>
    public PlayerController PlayerMe;

    /// <summary>
    /// 冷却组件。
    /// </summary>
    public UICoolingComponent ChatComponent;

    /// <summary>
    /// 获取或设置聊天的数据。
    /// </summary>
    public List<PlayerChatData> ChatDatas = new List<PlayerChatData>();

    /// <summary>
    /// 聊天控制器。
    /// </summary>
    private GameChatController ChatController = new GameChatController();

    void Start()
    {
        ChatGroup.ClearChild();
        // Male players see only sound keys starting with "M", and players of any other gender see
        // those starting with "F".
        var keys = AppContext.CurrentPlayer.Gender == Genders.Male ? ChatController.GetAllSoundKey().Where(p => p.StartsWith("M")) : ChatController.GetAllSoundKey().Where(p => p.StartsWith("F"));
        foreach (var key in keys)
        {
            ChatItemView comp = ChatItemView.Create(ChatGroup);
            // The lambda reads comp.Id when the item is clicked, and Bind has just set it to key.
            comp.Bind(key, ChatController.SoundDatas[key].Text, () => { 
                OnClickPlayChat(comp.Id); 
            });
        }
    }

    /// <summary>
    /// 播放聊天。
    /// </summary>
    /// <param name="id"></param>
    private void OnClickPlayChat(string id)
    {
        ChatComponent.StartCooling(5);

        this.PlayerMe.Chat(ChatController.SoundDatas[id].Text);

        this.ChatController.PlayChatSound(id);
        UIWindowController.SetWindowState("ChatWindow", UIWindowState.Hide);
        this.CurrentTable.SendAction("Table.Action.Chat", new Dictionary<string, object>() 
        {
            { "type","Sound"},
            {"id",id } 
        });
    }

    public void SetWindowData(UIWindowControllerMessage msg)
    {
        // A null payload keeps whatever table was set before.
        if (msg.Data == null) return;
        this.CurrentTable = (GameTable)msg.Data;
    }
}
