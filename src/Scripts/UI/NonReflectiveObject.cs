/*
 * Marker component: a laser stops at its collider, except for the first-leg exception LaserSystem
 * makes for its own children.
 */
using UnityEngine;

namespace Scrpts.UI
{
    public class NonReflectiveObject : MonoBehaviour
    {
       
    }
}
