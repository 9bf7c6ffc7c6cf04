/*
 * Inspector-serializable lookup tables that pair each laser prefab with its beam color and each
 * mirror prefab with its mirror type, grouped together in ObjectsPrefabs.
 */
using System;
using UnityEngine;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class LaserPrefab
    {
        public GameObject Prefab;
        public Color LaserColor;
    }
    [Serializable]
    public class MirrorPrefab
    {
        public GameObject Prefab;
        public MirrorType MirrorType;
    }
    [Serializable]
    public class ObjectsPrefabs
    {
        public LaserPrefab[] LaserPrefabs;
        public MirrorPrefab[] MirrorPrefabs;
    }
}
