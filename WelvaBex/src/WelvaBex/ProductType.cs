/*
 * Declares two product kinds with explicit values: Money at 0 and Longdou at 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace WelvaBex
{
    public enum ProductType
    {
        Money = 0,
        Longdou = 1,
    }
}
