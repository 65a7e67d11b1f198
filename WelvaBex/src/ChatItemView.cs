using SoldaRex;
using WelvaBex;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 聊天表情项目视图。
/// </summary>
public class ChatItemView : MonoBehaviour
{
    /// <summary>
    /// 获取或设置项目的标识符。
    /// </summary>
    public string Id;

    /// <summary>
    /// 获取或设置文本视图。
    /// </summary>
    public Text ChatText;

    /// <summary>
    /// 获取或设置回调函数，此函数在项目被点击时发生。
    /// </summary>
    public Action CallBack;

    /// <summary>
    /// 创建实例。
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static ChatItemView Create(GameObject parent)
    {
        // The prefab is loaded on each call and attached to the parent at zero offset.
        var prefab = Resources.Load("Prefabs/Windows/ChatItemView") as GameObject;
        var gobj = UnityEngine.Object.Instantiate(prefab);
        var view = gobj.GetComponent<ChatItemView>();
        parent.AddChild(gobj, false, 0, 0);

        return view;
    }

    /// <summary>
    /// 绑定数据。
    /// </summary>
    /// <param name="id"></param>
    /// <param name="chatText"></param>
    /// <param name="callback"></param>
    public void Bind(string id, string chatText, Action callback)
    {
        // The id is stored on the view so the click callback can read it back.
        Id = id;
        ChatText.text = chatText;
        CallBack = callback;
    }

    public void OnClick()
    {
        GameManager.PlayButtonSFX();

        // An item bound without a callback only plays the button sound.
        if (CallBack != null)
        {
            CallBack();
        }
    }
}
