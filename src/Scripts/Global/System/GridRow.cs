/*
 * One row of the grid. GameGridControler invokes the AddCells delegate, which Awake wires to
 * OnAddCells. OnAddCells creates the row's cells, gives each its level number, and stores them in
 * Cells.
 */
using Scrpts.UI;
using System;
using UnityEngine;

namespace Scrpts
{
    public class GridRow : MonoBehaviour
    {
        /// <summary>
        /// These are plain delegate fields that callers invoke directly. Awake runs during
        /// Instantiate, so invoking AddCells right after creating the row already reaches
        /// OnAddCells.
        /// </summary>
        public Action<GameObject, int, int> AddCells;
        public Action RemoveCells;

        public GridCell[] Cells;

        private void Awake()
        {
            AddCells += OnAddCells;
            RemoveCells += OnRemoveCells;
        }

        private void OnDestroy()
        {
            AddCells -= OnAddCells;
            RemoveCells -= OnRemoveCells;
        }

        private void OnAddCells(GameObject prefab, int cellCount, int index)
        {
            GridCell[] newCells = new GridCell[cellCount];
            for (int i = 0; i < cellCount; i++)
            {
                GridCell newCell = Instantiate(prefab, transform).GetComponent<GridCell>();
                // Numbering is row-major: with 4 cells per row, row 2 cell 1 gets 2 * 4 + 1 = 9.
                int levelIndex = index * cellCount + i;


                if(newCell.TryGetComponent(out LevelButtonRenderer levelButtonRenderer))
                {
                    levelButtonRenderer.Init(levelIndex);
                }
                if (newCell.TryGetComponent(out LevelButtonSystem levelButtonSystem))
                {
                    levelButtonSystem.Init(levelIndex);
                }

                newCell.UpdateGridCell();
                newCells[i] = newCell;
            }
            // Cells holds only this call's cells; earlier children stay under the row unless
            // RemoveCells is invoked.
            Cells = newCells;
        }

        private void OnRemoveCells()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
