/*
 * Renderer side of a laser. It passes pick-up, drop and position updates to the linked
 * LaserSystem's delegates after the base drag handling runs.
 */
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;

namespace Scrpts.UI
{
    public class LaserRenderer : SystemRendererHandler
    {
        [SerializeField]
        private LaserSystem system;

        public override void OnPickUp()
        {
            base.OnPickUp();
            system.OnPickUp.Invoke();
        }

        public override void OnDrag()
        {
            base.OnDrag();
        }

        public override void OnDropDown()
        {
            base.OnDropDown();

            //call event
            system.OnDropDown.Invoke();
        }

        protected override void UpdatePosition()
        {
            base.UpdatePosition();
            // Sends the position returned by GetActuallyPosition on to the system after the base
            // update.
            system.UpdatePosition.Invoke(GetActuallyPosition());
        }
    }
}
