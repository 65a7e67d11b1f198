/*
 * Declares nine pivot spots numbered row by row from 1 (TopLeft) to 9 (BottomRight) after None,
 * and three toast offsets.
 */
using UnityEngine;
using WelvaBex;
using DG.Tweening;

public enum PovitType
{
    None = 0,
    TopLeft = 1,
    Top = 2,
    TopRight = 3,
    Left = 4,
    Center = 5,
    Right = 6,
    BottomLeft = 7,
    Bottom = 8,
    BottomRight = 9,
}

public enum ToastOffsetType
{
    Origin = 0,
    Up = 1,
    Down = 2,
}
