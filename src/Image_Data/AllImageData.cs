/*
 * Serializable sprite arrays for the field, game background, menu background and grid background,
 * with an enum naming each category.
 */
using System;
using UnityEngine;

namespace Scrpts
{
    [Serializable]
    public struct AllImagesData
    {
        
        public Sprite[] GameFieldSprites;
        public Sprite[] GameBackgroundSprites;
        public Sprite[] MenuBackgroundSprites;
        public Sprite[] GameGridBackgroundSprites;

       
    }


    public enum ImageType
    {
        Fields,
        MenuBackground,
        GameBackground,
        GameGridBackground
    }
}
