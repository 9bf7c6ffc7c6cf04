/*
 * Serializable wrapper for a prefab, so spawn lists can be edited in the inspector.
 */
using UnityEngine;

namespace Scrpts
{
    [System.Serializable]
    public class SpawnObject
    {
        public GameObject Prefab;
    }
}
