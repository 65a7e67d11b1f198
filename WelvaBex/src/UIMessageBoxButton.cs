/*
 * Drives one message box button: SetData gives it a label, close behaviour and optional countdown,
 * and a click runs the callback and click action, then asks the owning box to close through
 * SendMessage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMessageBoxButton : MonoBehaviour
{
    public Text Content;
    public Image Sprite;


    float Duration;
    bool _hasAuto;
    MessageBoxButtonData _currentData;
    GameObject _messageBox;
    bool _isQuit;

    /// <summary>
    /// 是否在响应后隐藏窗口
    /// </summary>
    bool mCloseOnClick = true;

    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    // Update is called once per frame
    void Update()
    {
        // With AutoClick 5 the label reads Name(5), then Name(4) from the first frame, reaching
        // Name(0) in the last second; updates stop once Duration drops below zero.
        if (_currentData != null && _currentData.AutoClick > 0 && Duration >= 0)
        {
            Duration -= Time.deltaTime;
            Content.text = _currentData.Name + "(" + (int)Duration + ")";
            // _hasAuto keeps the countdown from clicking twice.
            if (Duration <= 0 && !_hasAuto)
            {
                _hasAuto = true;
                OnClick();
            }
        }
    }

    public bool SetData(GameObject messageBox, MessageBoxButtonData data)
    {
        _messageBox = messageBox;

        if (data != null)
        {
            Duration = data.AutoClick;
            _currentData = data;

            // CloseBoxOnClick false keeps the box open after clicks.
            mCloseOnClick = data.CloseBoxOnClick;

            if (_currentData != null && Content != null)
            {
                if (_currentData.AutoClick > 0)
                {
                    Content.text = data.Name + "(" + (int)Duration + ")";
                }
                else
                {
                    Content.text = data.Name;
                }
                Sprite.type = Image.Type.Sliced;

                return true;
            }
        }
        return false;
    }

    void OnClick()
    {
        if (_currentData != null)
        {
            if (_currentData.CallBack != null)
            {
                _currentData.CallBack(_currentData);
            }
            if (!string.IsNullOrEmpty(_currentData.clickAction))
            {
                SoldaRex.GameActions.GameActionHandler.Analysis(_currentData.clickAction);
            }
        }
        if (_messageBox != null && mCloseOnClick)
        {
            // _isQuit makes CloseMessageBox go out at most once, even if a manual and an automatic
            // click both land.
            if (!_isQuit)
            {
                _isQuit = true;
                _messageBox.SendMessage("CloseMessageBox");
            }
        }
    }
}
