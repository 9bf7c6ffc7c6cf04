/*
 * Serializable contents of one grid cell: the kind of object it holds, that object's laser or
 * mirror data, and whether it is editable.
 */
using System;
using UnityEngine;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class CellData
    {
        public ObjectType ObjectType = ObjectType.None;

        public LaserData LaserObject;
        public MirrorData MirrorObject;
        public bool Editable;

        public CellData()
        {
            ObjectType = ObjectType.None;
        }
    }
}
