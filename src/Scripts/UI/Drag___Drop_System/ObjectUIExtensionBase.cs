/*
 * Moves a UI object between drop panels by pointer. On press it lifts the object under the canvas;
 * on drag it follows the pointer and picks the nearest empty panel; on release it snaps into that
 * panel if the panel accepts it, or returns to where it came from. TargetPanel and lastParent
 * carry the choice from drag to release, so a press must come before any drag or release. Objects
 * of type Shop leave a copy behind when lifted and are destroyed if they land back where they
 * started.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Scrpts.UI;
using UnityEngine.SceneManagement;

namespace Scrpts.UI.Drag___Drop_System
{
    public abstract class ObjectUIExtensionBase : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        /// <summary>
        /// Kind of panel the object currently belongs to; on an accepted drop it becomes the
        /// receiving panel's type.
        /// </summary>
        public PanelUIExtension.Type type;
        /// <summary>
        /// Type of panel the object would end up in if released now; reset to None in Start and
        /// recomputed on every drag.
        /// </summary>
        public PanelUIExtension.Type ActuallyRowType;
        public bool EditableObject;
        [SerializeField]
        private Transform TargetPanel, canvas;
        private PanelUIExtension[] panelsUI;
        private Transform lastParent;
        private RectTransform _rectTransform;
        private Image _image;

        public virtual void Awake()
        {
            _rectTransform = transform.GetComponent<RectTransform>();
            _image = transform.GetComponent<Image>();
            // Panels are gathered only here, so panels created later are never drop candidates.
            panelsUI = FindObjectsOfType<PanelUIExtension>();
            canvas = GameObject.FindGameObjectWithTag("Canvas").transform;
        }
        public virtual void Start()
        {
            ActuallyRowType = PanelUIExtension.Type.None;
        }
        public virtual void OnPointerDown(PointerEventData eventData = null)
        {
            if (type == PanelUIExtension.Type.Shop)
            {
                // The copy stays in the shop slot, so the shop keeps offering the item while this
                // instance is dragged.
                Instantiate(gameObject, transform.position, transform.rotation, transform.parent);
            }
            // Lets pointer raycasts pass through the dragged image while it is lifted.
            _image.raycastTarget = false;
            lastParent = transform.parent;
            // Reparenting to the canvas frees the object from its slot, and as the canvas's last
            // child it draws over the panels.
            transform.SetParent(canvas);
        }
        public virtual void OnDrag(PointerEventData eventData = null)
        {
            Vector2 mousePosition = Input.mousePosition;
            // Only real pointer events move the object; a null call only recomputes the drop
            // target. Non-editable objects cannot be moved in the scene with build index 1.
            if (eventData != null)
            {
                if(!EditableObject && SceneManager.GetActiveScene().buildIndex != 1)
                {
                    transform.position = mousePosition;
                }
                else if (EditableObject)
                {
                    transform.position = mousePosition;
                }
            }
                

            Vector3 rectPosition = _rectTransform.transform.position;
            // A panel is a candidate only if it is empty and closer to the object than the object
            // is to the world origin.
            float distance = Mathf.Sqrt(Mathf.Pow(rectPosition.x, 2) + Mathf.Pow(rectPosition.y, 2));

            List<PanelUIExtension> minDistancePanelsUI = new List<PanelUIExtension>();
            foreach (var panelUI in panelsUI)
            {
                if (Vector2.Distance(rectPosition, panelUI.transform.position) < distance && panelUI.transform.childCount == 0)
                {
                    minDistancePanelsUI.Add(panelUI);
                }
            }
            if (minDistancePanelsUI.Count > 0)
            {
                PanelUIExtension correctPanel = minDistancePanelsUI[0];
                foreach (var panelUI in minDistancePanelsUI)
                {
                    if(Vector2.Distance(rectPosition, panelUI.transform.position) < Vector2.Distance(rectPosition, correctPanel.transform.position))
                        correctPanel = panelUI;
                }
                TargetPanel = correctPanel.transform;
                // If the nearest panel refuses this type, the object reports the type of the panel
                // it was lifted from, so that parent must carry a PanelUIExtension.
                ActuallyRowType = correctPanel.CanDropObject(type) == false ? lastParent.GetComponent<PanelUIExtension>().GetType() : correctPanel.GetType();
            }
            else
            {
                TargetPanel = null;
                ActuallyRowType = lastParent.GetComponent<PanelUIExtension>().GetType();
            }
        }
        public virtual void OnPointerUp(PointerEventData eventData = null)
        {
            // lastParent is set only on press, so a release needs a prior press.
            Transform target = TargetPanel == null ? lastParent : TargetPanel;
            if(TargetPanel != null)
            {
                PanelUIExtension targetPanel = TargetPanel.GetComponent<PanelUIExtension>();
                if (targetPanel.CanDropObject(type) == false)
                {
                    target = lastParent;
                }
                else
                {
                    type = targetPanel.GetType();
                }
            }
            // A shop item that ends up back where it started is destroyed, because its copy
            // already fills the slot. For example, a Shop item dropped on a Shop panel is refused
            // and ends up here. Destroy takes effect after the frame, so the lines below still
            // run.
            if (target == lastParent && type == PanelUIExtension.Type.Shop)
            {
                Destroy(gameObject);
            }
            transform.SetParent(target);
            transform.position = target.position;
            _image.raycastTarget = true;
        }
    }
}
