/*
 * Declares a window contract for setting data and cancelling, plus three window states.
 */
using UnityEngine;

public interface IWindowBehaviour
{
    // 构建数据
    bool SetWindowData(object data);

    // 取消
    void CancelWindow();
}

public enum UIWindowState
{
    None = 0,
    Show = 1,
    Hide = 2,
}
