/*
 * Shows one level button's number and highlights the selected button. Selection is broadcast
 * through static delegates to every button: the one whose indexID matches passes the index to its
 * LevelButtonSystem, then all buttons recolor, white for the match and green for the rest. The
 * system arrives later through LevelButtonSystem.OnInitRenderer and is matched by the same
 * indexID, so Init must set the index before that broadcast.
 */
using Scrpts.Game_Level;
using System;
using TMPro;
using UnityEngine;

namespace Scrpts.UI
{
    public class LevelButtonRenderer : MonoBehaviour
    {
        public static event Action<int> OnSelectButton;
        public static Action<int> SelectButton;
        [SerializeField]
        private LevelButtonSystem system;
        [SerializeField]
        private TMP_Text buttonLevelTitleText;
        [Header("Debug (Readonly)")]
        [SerializeField]
        private int indexID;
        [HideInInspector]
        private readonly Color currentTextColor = Color.white;
        [HideInInspector]
        private readonly Color normalTextColor = Color.green;

        private void Awake()
        {
            buttonLevelTitleText.color = normalTextColor;
            OnSelectButton += UpdateButton;
            SelectButton += Select;
            LevelButtonSystem.OnInitRenderer += RegisterSystem;
        }
        private void OnDestroy()
        {
            SelectButton -= Select;
            OnSelectButton -= UpdateButton;
            LevelButtonSystem.OnInitRenderer -= RegisterSystem;
        }
        private void RegisterSystem(int index, LevelButtonSystem newSystem)
        {
            if(indexID == index)
            {
                system = newSystem;
            }
        }

        public void Init(int index)
        {
            indexID = index;
            // Labels are one-based: index 0 shows 1.
            buttonLevelTitleText.text = $"{(index + 1)}";
        }
        public void ShowIndex()
        {
            // This instance's own Awake subscription keeps the delegate non-null.
            SelectButton.Invoke(indexID);
        }
        private void Select(int _indexID)
        {
            if (indexID != _indexID)
                return;
            // Requires system to be set, either in the inspector or by RegisterSystem.
            system.ShowIndex(_indexID);
            OnSelectButton?.Invoke(_indexID);
        }
        private void UpdateButton(int _indexID)
        {
            if(indexID == _indexID)
                buttonLevelTitleText.color = currentTextColor;
            else
                buttonLevelTitleText.color = normalTextColor;
        }
    }
}
