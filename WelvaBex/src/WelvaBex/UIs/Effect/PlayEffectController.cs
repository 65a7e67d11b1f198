/*
 * Plays a UI effect at this seat through the shared UIGameEffectController: the SanLongWuKan key
 * spawns at BigPosition, and every other key spawns at this object's own position.
 */
using UnityEngine;

namespace WelvaBex.UIs.Effect
{
    public class PlayEffectController : MonoBehaviour
    {
        public UIGameEffectController Controller;

        public Transform BigPosition;

        void Start()
        {

        }

        void Update()
        {

        }

        public void Play(UIGameEffectKey key)
        {
            if(key == UIGameEffectKey.SanLongWuKan)
            {
                Controller.CreateEffect(key, BigPosition.position);
            }
            else
            {
                Controller.CreateEffect(key, gameObject.transform.position);
            }
        }
    }
}
