/*
 * Fills a message box window from MessageBoxData and builds its buttons, and offers static helpers
 * that open such a window. The ShowMessageBox overloads build a MessageBoxData and hand it to
 * UIWindowController.CreateWindow. SetWindowData takes a UIWindowControllerMessage whose Data
 * holds the box data, sets title, text and font size, and clones one button per entry into
 * ButtonGrid. Button clicks reach CloseMessageBox by SendMessage, which runs any cancel action and
 * then sends HideWindow to this object.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelvaBex;

public class UIMessageBox : MonoBehaviour, IWindowBehaviour
{
    public Text Content;
    public Text Title;
    public HorizontalLayoutGroup ButtonGrid;
    public UIMessageBoxButton ButtonTemplateBlue;
    public UIMessageBoxButton ButtonTemplateYellow;
    public UIMessageBoxButton CanselButton;

    MessageBoxData _currentData;
    /// <summary>
    /// Starts at -1 so the first UpdateDialogHeight call sees a change.
    /// </summary>
    float oldContentHeight = -1f;


    public bool SetWindowData(object data)
    {
        var win = data as UIWindowControllerMessage;

        // Any other payload type is rejected before the current data is touched.
        if (win == null)
        {
            return false;
        }

        // _currentData is replaced here even if a later check fails and false is returned.
        _currentData = win.Data as MessageBoxData;

        if (_currentData != null && Content != null && Title != null && ButtonTemplateBlue != null && ButtonTemplateYellow != null && ButtonGrid != null)
        {
            Title.text = _currentData.Title;
            Content.text = _currentData.Message;
            Content.fontSize = (int)_currentData.FontSize;

            if (CanselButton != null)
            {
                // The cancel button is shown only when Cancelable is set, but it gets CancelData
                // either way.
                CanselButton.gameObject.SetActive(_currentData.Cancelable);
                CanselButton.SetData(this.gameObject, _currentData.CancelData);
            }

            if (SoldaRex.DataValidator.IsNullOrBlank(_currentData.Buttons))
            {
                //没有设置按钮回调时就给一个默认按钮
                List<MessageBoxButtonData> defBtnList = new List<MessageBoxButtonData>();
                var defBtn = new MessageBoxButtonData() { Name = "确定" };
                defBtnList.Add(defBtn);

                for (int i = 0; i < defBtnList.Count; i++)
                {
                    var btnData = defBtnList[i];
                    var newBtn = Instantiate(ButtonTemplateBlue);
                    if (newBtn != null && newBtn.SetData(this.gameObject, btnData))
                    {
                        newBtn.gameObject.SetActive(true);
                        newBtn.name = "DefaultButton";
                        // The clone keeps its local transform values under the grid, and its scale
                        // is then forced to one.
                        newBtn.transform.SetParent(ButtonGrid.transform, false);
                        newBtn.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        Destroy(newBtn.gameObject);
                    }
                }
            }
            else
            {
                for (int i = 0; i < _currentData.Buttons.Count; i++)
                {
                    var btnData = _currentData.Buttons[i];
                    // ButtonType.Yellow clones the yellow template; any other type gets the blue
                    // one.
                    var newBtn = Instantiate(btnData.ButtonType==ButtonType.Yellow?ButtonTemplateYellow : ButtonTemplateBlue);
                    if (newBtn != null && newBtn.SetData(this.gameObject, btnData))
                    {
                        newBtn.gameObject.SetActive(true);
                        newBtn.name = "Btn" + i;
                        newBtn.transform.SetParent(ButtonGrid.transform, false);
                        newBtn.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        Destroy(newBtn.gameObject);
                    }
                }
            }

            UpdateDialogHeight();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reached by SendMessage from UIMessageBoxButton after a closing click; a set cancel action
    /// string goes to GameActionHandler.Analysis before HideWindow is sent to this object's
    /// components.
    /// </summary>
    public void CloseMessageBox()
    {
        if (!string.IsNullOrEmpty(_currentData.CancelAction))
        {
            SoldaRex.GameActions.GameActionHandler.Analysis(_currentData.CancelAction);
        }
        this.gameObject.SendMessage("HideWindow");
    }

    /// <summary>
    /// Invokes the cancel callback with its own CancelData; nothing happens when the data, the
    /// cancel data or its callback is null.
    /// </summary>
    public void CancelWindow()
    {
        if (_currentData != null && _currentData.CancelData != null && _currentData.CancelData.CallBack != null)
        {
            _currentData.CancelData.CallBack(_currentData.CancelData);
        }
    }

    void Update()
    {
        UpdateDialogHeight();
    }

    [ContextMenu("Execute")]
    public void UpdateDialogHeight()
    {
        if (Content != null)
        {
            if (oldContentHeight != Content.preferredHeight)
            {
                var gridPreferredWidth = ButtonGrid.preferredWidth * ButtonGrid.transform.childCount;
            }

            // Stored on every call so the next frame compares against this frame's height.
            oldContentHeight = Content.preferredHeight;
        }
    }

    #region 静态方法
    public static MessageBoxData ShowMessageBox(string title, string message)
    {
        var data = new MessageBoxData(title, message);
        return ShowMessageBox(data);
    }
    public static MessageBoxData ShowMessageBox(string title, string message, params string[] btns)
    {
        var data = new MessageBoxData(title, message, btns);
        return ShowMessageBox(data);
    }
    public static MessageBoxData ShowMessageBox(string title, string message, params MessageBoxButtonData[] btns)
    {
        var data = new MessageBoxData(title, message, btns);
        return ShowMessageBox(data);
    }
    public static MessageBoxData ShowMessageBox(string title, string message, bool cancelable, string cancelUrl, params MessageBoxButtonData[] btns)
    {
        var data = new MessageBoxData(title, message, cancelable, cancelUrl, btns);
        return ShowMessageBox(data);
    }
    /// <summary>
    /// Every other overload ends here; the created window is stored on the data, which is returned
    /// so callers keep a handle to it.
    /// </summary>
    public static MessageBoxData ShowMessageBox(MessageBoxData data)
    {
        data.Window = UIWindowController.CreateWindow("MessageBox", data, null);
        // Inside this branch Cancelable is false, so the mask is switched off; cancelable boxes
        // leave the mask unchanged.
        if (!data.Cancelable) data.SetMaskEnabled(data.Cancelable);
        return data;
    }
    #endregion
}
