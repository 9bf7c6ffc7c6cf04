/*
 * Tracks a mirror's placement and reports it to save listeners, much as the laser does but without
 * drawing anything. The OnPickUp and OnDropDown delegates, invoked from outside, trigger removal
 * of the previously saved entry and a broadcast on pick-up, and a delayed drop broadcast plus a
 * save on drop. Lasers listen to that drop broadcast and redraw. Placement flags are refreshed
 * every frame from the parent's ActuallyRowType.
 */
using Scrpts.Game_Level;
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Scrpts.UI
{
    public class MirrorSystem : MonoBehaviour
    {
        public Action OnPickUp;
        public Action OnDropDown;
        public Action<Vector2> UpdatePosition;
        [SerializeField]
        private bool IsOnGrid;
        [SerializeField]
        private bool IsOnInventory;
        /// <summary>
        /// Arguments: grid position (column, row), world position, Euler rotation, mirror type,
        /// editable flag, on-grid flag, on-inventory flag.
        /// </summary>
        public static event Action<Vector2Int, Vector3, Vector3, MirrorType, bool, bool, bool> SaveData;
        public static event Action<Vector2Int, bool, bool> RemoveData;
        public static event Action<ObjectUIExtension> OnPickUpMirror;
        public static event Action OnDropDownMirror;
        public MirrorType MirrorType;
        [SerializeField]
        private Vector2Int LastPosition;

        void Awake()
        {
            // On drop the delayed broadcast is scheduled before the save; on pick-up the old entry
            // is removed before the broadcast.
            OnDropDown += DropDownHandler;
            OnDropDown += SaveMirrorData;
            OnPickUp += RemoveMirrorData;
            OnPickUp += PickUpHandler;
            UpdatePosition += OnUpdatePosition;
        }
        private void OnDestroy()
        {
            UpdatePosition -= OnUpdatePosition;
            OnPickUp -= PickUpHandler;
            OnPickUp -= RemoveMirrorData;
            OnDropDown -= SaveMirrorData;
            OnDropDown -= DropDownHandler;
        }
        private void Update()
        {
            IsOnGrid = transform.parent.TryGetComponent(out ObjectUIExtension main) && main.ActuallyRowType == PanelUIExtension.Type.GameGrid;
            IsOnInventory = transform.parent.TryGetComponent(out ObjectUIExtension backpack) && backpack.ActuallyRowType == PanelUIExtension.Type.Backpack;
        }
        private void DropDownHandler()
        {
            StartCoroutine(OnDropDownMirrorDelayed());
        }
        private IEnumerator OnDropDownMirrorDelayed()
        {
            // The broadcast waits for the end of the frame and a fixed update, so lasers raycast
            // after the mirror has moved and physics has stepped.
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();
            OnDropDownMirror?.Invoke();
        }
        private void PickUpHandler()
        {
            OnPickUpMirror?.Invoke(transform.parent.GetComponent<ObjectUIExtension>());
        }
        private void OnUpdatePosition(Vector2 position)
        {
            // Only the position changes; the rotation is left as it is.
            transform.position = position;
        }
        private void SaveMirrorData()
        {
            // Nothing is saved off the grid and backpack, and LastPosition then keeps the previous
            // slot.
            if (!IsOnGrid && !IsOnInventory)
                return;

            Transform main = transform.parent;
            Transform cell = main.parent;

            // x is the cell's index within its row, y is the row's index.
            Vector2Int GridPosition = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());
            Vector3 position = main.position;
            Vector3 rotation = main.rotation.eulerAngles;

            bool isEditable = transform.parent.GetComponent<ObjectUIExtension>().EditableObject;
            SaveData?.Invoke(GridPosition, position, rotation, MirrorType, isEditable, IsOnGrid, IsOnInventory);

            LastPosition = GridPosition;
        }
        private void RemoveMirrorData()
        {
            if (!IsOnGrid && !IsOnInventory)
                return;

            // Relies on the flags from before the drag, because ActuallyRowType changes only once
            // dragging starts.
            RemoveData?.Invoke(LastPosition, IsOnGrid, IsOnInventory);
        }
    }
}
