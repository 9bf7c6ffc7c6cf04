/*
 * Shows one page at a time from two parallel lists, system panels and renderer panels. Awake fills
 * both lists from the children of their root objects. ChangePanel moves the index by the given
 * direction, wraps it around, and activates the entry at that index in both lists. Start calls it
 * with 0 to show the first page.
 */
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scrpts
{
    public class GamePanels : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> SystemPanels = new List<GameObject>();
        [SerializeField]
        private List<GameObject> RendererPanels = new List<GameObject>();

        [Space(10)]
        [SerializeField]
        private GameObject SystemPanelRoot;
        [SerializeField]
        private GameObject RendererPanelRoot;

        [Space(20)]
        [SerializeField]
        private int index;

        private void Awake()
        {
            // A missing root logs an exception but Awake carries on, leaving that list with only
            // its inspector entries.
            if(SystemPanelRoot == null)
            {
                Debug.LogException(new Exception($"System Panel Root is NUll ({gameObject.name})"));
            }
            else
            {
                for (int i = 0; i < SystemPanelRoot.transform.childCount; i++)
                {
                    SystemPanels.Add(SystemPanelRoot.transform.GetChild(i).gameObject);
                }
            }

            if (RendererPanelRoot == null)
            {
                Debug.LogException(new Exception($"Renderer Panel Root is NUll ({gameObject.name})"));
            }
            else
            {
                for (int i = 0; i < RendererPanelRoot.transform.childCount; i++)
                {
                    RendererPanels.Add(RendererPanelRoot.transform.GetChild(i).gameObject);
                }
            }

            index = 0;
        }

        private void Start()
        {
            ChangePanel(0);
        }

        public void ChangePanel(int direction)
        {
            int count = SystemPanels.Count;
            // Wrapping ignores step size: going past the end always lands on 0, and going below 0
            // lands on the last page. With 3 pages, index 2 and direction 1 give 0, and index 0
            // and direction -1 give 2.
            if(index + direction >= count)
            {
                index = 0;
            }
            else if (index + direction < 0)
            {
                index = count - 1;
            }
            else
            {
                index += direction;
            }

            // The loop runs over SystemPanels' count and uses the same i for RendererPanels, so
            // RendererPanels needs at least that many entries. With no pages, the index becomes 0
            // and nothing is toggled.
            for (int i = 0; i < count; i++)
            {
                RendererPanels[i].SetActive(i == index);
                SystemPanels[i].SetActive(i == index);
            }
        }
    }
}
