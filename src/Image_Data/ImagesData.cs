/*
 * A serializable value struct holding one integer sprite index for each of the four image
 * categories.
 */
using System;
using UnityEngine;

namespace Scrpts
{
    

    [Serializable]
    public struct ImagesData
    {
        public int GameFieldSpriteIndex;
        public int GameBackgroundSpriteIndex;
        public int MenuBackgroundSpriteIndex;
        public int GameGridBackgroundSpriteIndex;
    }
}
