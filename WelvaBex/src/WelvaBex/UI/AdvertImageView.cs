/*
 * One advert banner. Create instantiates the prefab from Resources, activates it and parents it.
 * Bind loads the image from the advert's Value and keeps the advert. A click on an advert with an
 * Action plays the button sound and passes the action to GameActionHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SoldaRex;
using WelvaBex;
using SoldaRex.GameActions;
using Newtonsoft.Json;
using WelvaBex.UI;

namespace WelvaBex.UI
{
    public sealed class AdvertImageView : MonoBehaviour, IPointerClickHandler
    {
        public Image AdvertImage;
        public RectTransform tarnsform;
        private AdertInfo mInfo;
        public static AdvertImageView Create(GameObject parent)
        {
            GameObject itemObj = GameObject.Instantiate(Resources.Load("Prefabs/UI/AdvertImage") as GameObject);
            AdvertImageView itemView = itemObj.GetComponent<AdvertImageView>();
            itemObj.SetActive(true);
            parent.AddChild(itemObj);
            return itemView;
        }
        public void Bind(AdertInfo info, int index)
        {
            AdvertImage.Load(info.Value);
            mInfo = info;
        }
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            // An advert with no action does nothing on click, not even the sound.
            if (!string.IsNullOrEmpty(mInfo.Action))
            {
                GameManager.PlayButtonSFX();
                GameActionHandler.Analysis(mInfo.Action);
            }
        }
    }
}
