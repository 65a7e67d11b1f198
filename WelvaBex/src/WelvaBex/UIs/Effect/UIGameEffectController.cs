/*
 * Keeps each child of TemplatesRoot that has an effect component as a template, and spawns copies
 * under EffectRoot on request. Start collects the templates and then hides the root. CreateEffect
 * copies the first template whose Key matches, places it, activates it and plays it. An unknown
 * key does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WelvaBex.UIs.Effect
{
    public class UIGameEffectController : MonoBehaviour
    {
        public Transform TemplatesRoot;

        private List<UIGameEffectBase> _templates=new List<UIGameEffectBase>();

        public UIGameEffectKey TestEffectKey= UIGameEffectKey.Chi;

        public Transform EffectRoot;

        public bool ForceRemove;

        public bool ForceSingleEffect=true;
        public void Start()
        {
            for (int i = 0; i < TemplatesRoot.childCount; i++)
            {
                var item = TemplatesRoot.GetChild(i);
                var baseItem = item.GetComponent<UIGameEffectBase>();
                if (baseItem != null)
                {
                    _templates.Add(baseItem);
                }
            }
            // Hiding the root keeps the templates from showing; copies are activated one by one in
            // CreateEffect.
            TemplatesRoot.gameObject.SetActive(false);
        }

        [ContextMenu("Test")]
        public void TestCreateEffect()
        {
            // Spawns TestEffectKey at the world origin.
            CreateEffect(TestEffectKey, Vector3.zero);
        }

        public void CreateEffect(UIGameEffectKey key, Vector3 position)
        {
            // If two templates share a key, the one earlier in the hierarchy wins.
            var template = _templates.FirstOrDefault(p => p.Key == key);
            if (template != null)
            {
                var item = GameObject.Instantiate(template);
                // The position is set in world space after parenting, and the scale is reset to 1
                // because reparenting can change the local scale.
                item.transform.SetParent(this.EffectRoot.transform);
                item.transform.position = position;
                item.transform.localScale = Vector3.one;
                item.gameObject.SetActive(true);
                item.Play();
            }
        }
    }
}
