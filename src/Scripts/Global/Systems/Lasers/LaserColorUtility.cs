/*
 * Declares LaserColorUtility as a class with no members.
 */
using UnityEngine;

namespace Scrpts.UI
{
    public class LaserColorUtility
    {
    }
}
