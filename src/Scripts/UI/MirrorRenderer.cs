/*
 * Forwards the UI object's drag events to its MirrorSystem, converting each cached screen position
 * to a world position.
 */
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;

namespace Scrpts.UI
{
    public class MirrorRenderer : SystemRendererHandler
    {
        [SerializeField]
        private MirrorSystem system;

        public override void OnPickUp()
        {
            // Pick-up is reported before the position refresh and drop after it, so the mirror
            // already sits at its new world position when its drop handlers save and broadcast.
            system.OnPickUp.Invoke();
            base.OnPickUp();
        }
        public override void OnDrag()
        {
            base.OnDrag();
        }
        public override void OnDropDown()
        {
            base.OnDropDown();
            system.OnDropDown.Invoke();
        }
        protected override void UpdatePosition()
        {
            base.UpdatePosition();
            system.UpdatePosition.Invoke(GetActuallyPosition());
        }
    }
}
