/*
 * Base for keyed UI effects that UIGameEffectController looks up by Key and plays on a fresh copy.
 * UIGameEffectItem pairs an effect key with a start transform.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UIs.Effect
{
    public abstract class UIGameEffectBase : MonoBehaviour
    {
        public UIGameEffectKey Key;

        /// <summary>
        /// 不会销毁
        /// </summary>
        public bool DoNotRemove;
        public abstract void Play();
    }
    public class UIGameEffectItem : MonoBehaviour
    {
        public UIGameEffectKey key;
        public Transform startTraget;
    }
}
