/*
 * Once the grid on the same object has its rows, fills the grid's panels with shop items. It walks
 * the whole hierarchy under the grid container, collects each PanelUIExtension, and instantiates
 * ObjectsToSpawn into them in order. Unlike the editor version, it leaves the spawned objects'
 * settings unchanged.
 */
using Scrpts.UI.Drag___Drop_System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Scrpts
{
    public class ShopSystem : MonoBehaviour
    {
        [SerializeField]
        private SpawnObject[] ObjectsToSpawn;

        private GameGridControler gridControler;

        private void Awake()
        {
            gridControler = GetComponent<GameGridControler>();
        }

        private IEnumerator Start()
        {
            // Rows are created in GameGridControler's Update, so this waits until the container
            // holds one direct child per row.
            yield return new WaitUntil(() => gridControler.GridContainer.childCount >= gridControler.GridSize.y);

            List<Transform> gridChilds = GetChildObjects(gridControler.GridContainer.transform);
            var panels = GetAllPanels(gridChilds);
            for (int i = 0; i < ObjectsToSpawn.Length; i++)
            {
                // Spawning needs at least as many panels as items, or nothing is placed; with 3
                // items and 3 panels, each panel gets one item.
                if (panels.Length >= ObjectsToSpawn.Length && i < gridControler.GridSize.x * gridControler.GridSize.y)
                {
                    Instantiate(ObjectsToSpawn[i].Prefab, panels[i].transform);
                }
            }
        }

        private PanelUIExtension[] GetAllPanels(List<Transform> childs)
        {
            List<PanelUIExtension> panels = new List<PanelUIExtension>();
            foreach (var item in childs)
            {
                if (item.TryGetComponent(out PanelUIExtension panel))
                {
                    panels.Add(panel);
                }
            }
            return panels.ToArray();
        }

        /// <summary>
        /// Recursive and depth-first, so panels are collected in hierarchy order.
        /// </summary>
        private List<Transform> GetChildObjects(Transform root)
        {
            List<Transform> childList = new List<Transform>();
            for (int i = 0; i < root.childCount; i++)
            {
                childList.Add(root.GetChild(i));
                childList.AddRange(GetChildObjects(root.GetChild(i)));
            }

            return childList;
        }
    }
}
