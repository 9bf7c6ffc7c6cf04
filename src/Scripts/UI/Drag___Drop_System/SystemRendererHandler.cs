/*
 * Base for renderers that follow an ObjectUIExtension on the same GameObject. Awake subscribes its
 * pick-up, drag and drop events to virtual handlers, each of which caches the object's current
 * position. GetActuallyPosition turns that cached screen position into a world point through the
 * main camera. Subclasses override the handlers and UpdatePosition to push the result elsewhere.
 */
using Scrpts.UI;
using UnityEngine;

namespace Scrpts.UI.Drag___Drop_System
{
    public abstract class SystemRendererHandler : MonoBehaviour
    {
        private ObjectUIExtension ObjectUIExtension;
        private Vector2 lastCachedPosition;

        public virtual void Awake()
        {
            // An ObjectUIExtension must exist on this GameObject; without one, the subscriptions
            // below throw.
            TryGetComponent(out ObjectUIExtension);

            ObjectUIExtension.OnPickUpObject += OnPickUp;
            ObjectUIExtension.OnDragObject += OnDrag;
            ObjectUIExtension.OnDropDownObject += OnDropDown;
        }
        public virtual void OnDestroy()
        {
            ObjectUIExtension.OnPickUpObject -= OnPickUp;
            ObjectUIExtension.OnDragObject -= OnDrag;
            ObjectUIExtension.OnDropDownObject -= OnDropDown;
        }
        void Start()
        {
            lastCachedPosition = transform.position;
        }
        public virtual void OnPickUp()
        {
            UpdatePosition();
        }

        public virtual void OnDrag()
        {
            UpdatePosition();
        }

        public virtual void OnDropDown()
        {
            UpdatePosition();
        }
        protected virtual void UpdatePosition()
        {
            lastCachedPosition = transform.position;
        }
        protected Vector2 GetActuallyPosition()
        {
            return Camera.main.ScreenToWorldPoint(lastCachedPosition);
        }
    }
}
