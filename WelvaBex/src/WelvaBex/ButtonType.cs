/*
 * Declares two button colours, Blue (0) and Yellow (1), numbered by order.
 */
using UnityEngine;

namespace WelvaBex
{
    public enum ButtonType
    {
        Blue,
        Yellow,
    }
}
