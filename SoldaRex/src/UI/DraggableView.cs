using UnityEngine;
using UnityEngine.EventSystems;

namespace SoldaRex.UI
{
    /// <summary>
    /// Drags its own RectTransform inside Canvas and keeps the grab point under the pointer.
    /// </summary>
    public class DraggableView : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IEndDragHandler
    {
        /// <summary>
        /// Must be set in the inspector; the pointer position is converted into this rectangle's
        /// local space.
        /// </summary>
        public RectTransform Canvas;

        private RectTransform mTargetTransform;
        private Vector2 mOffset;

        // Start is called before the first frame update
        void Start()
        {
            mTargetTransform = GetComponent<RectTransform>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            var pos = eventData.position;
            Vector2 localPoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(Canvas, pos, eventData.enterEventCamera, out localPoint))
            {
                // Offset between the panel position and the touch point, so the panel does not
                // jump to the pointer when the drag starts.
                mOffset = mTargetTransform.anchoredPosition - localPoint;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            var pos = eventData.position;
            Vector2 localPoint;
            // If the point cannot be mapped into the canvas, the frame is skipped and the panel
            // keeps its previous position. The press camera stays set while the pointer is off
            // the element.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(Canvas, pos, eventData.pressEventCamera, out localPoint))
            {
                mTargetTransform.anchoredPosition = mOffset + localPoint;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            mOffset = Vector2.zero;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            mOffset = Vector2.zero;
        }
    }
}
