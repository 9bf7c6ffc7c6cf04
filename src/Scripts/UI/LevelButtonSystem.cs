/*
 * Hands itself to the level button with the same index and passes selected indices on to
 * GameLevel.UpdateLevel.
 */
using System.Collections;
using System.Collections.Generic;
using Scrpts.Game_Level;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;

namespace Scrpts.UI
{
    public class LevelButtonSystem : MonoBehaviour
    {
        public delegate void InitRenderer(int index, LevelButtonSystem system);
        public static InitRenderer OnInitRenderer;
       
        public void Init(int index)
        {
            StartCoroutine(InitSystem(index));
        }
        private IEnumerator InitSystem(int index)
        {
            // The broadcast waits until the end of the frame, after this frame's Awake and Init
            // calls on the buttons, so a button indexed in the same frame can still match.
            yield return new WaitForEndOfFrame();
            OnInitRenderer?.Invoke(index, this);
        }
        public void ShowIndex(int index)
        {
            Debug.Log($"System said: indexID: {index}, index: {index + 1}");
            // The index passed on is zero-based.
            GameLevel.UpdateLevel.Invoke(index);
        }
    }
}
