/*
 * Turns Unity's begin-drag, drag and end-drag callbacks on this object into C# events, so other
 * components such as AdvertView can subscribe without implementing the handler interfaces. Each
 * event is raised only when it has subscribers.
 */
using System;
using SoldaRex;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WelvaBex.UI
{
    /// <summary>
    ///     拖拽监听.
    /// </summary>
    public sealed class DragListener : MonoBehaviour, IEndDragHandler, IBeginDragHandler, IDragHandler
    {
        public event Action<PointerEventData> BeginDrag;
        public event Action<PointerEventData> EndDrag;
        public event Action<PointerEventData> Dragging;

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (BeginDrag != null)
            {
                BeginDrag(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (Dragging != null)
            {
                Dragging(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (EndDrag != null)
            {
                EndDrag(eventData);
            }
        }

    }
}
