/*
 * Adds C# events to the base drag-and-drop handlers, raising each one after the base behaviour has
 * run, so listeners such as SystemRendererHandler see the object already lifted, moved or dropped.
 * Calls made with the default null event data still run the base logic.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Scrpts.UI;

namespace Scrpts.UI.Drag___Drop_System
{
    [RequireComponent(typeof(Image))]
    public class ObjectUIExtension : ObjectUIExtensionBase
    {
        public event Action OnPickUpObject;
        public event Action OnDragObject;
        public event Action OnDropDownObject;

        public override void Awake()
        {
            base.Awake();
        }

        public override void OnPointerDown(PointerEventData eventData = null)
        {
            base.OnPointerDown(eventData);
            OnPickUpObject?.Invoke();
        }
        public override void OnDrag(PointerEventData eventData = null)
        {
            base.OnDrag(eventData);
            OnDragObject?.Invoke();
        }
        public override void OnPointerUp(PointerEventData eventData = null)
        {
            base.OnPointerUp(eventData);
            OnDropDownObject?.Invoke();
        }
    }
}
