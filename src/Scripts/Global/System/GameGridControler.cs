/*
 * Builds a grid of rows and cells under GridContainer and rebuilds it whenever GridSize changes.
 * Update compares GridSize with the last built size. Awake sets that size to zero, so the first
 * frame builds the grid unless GridSize is also zero. Each row gets GridSize.x cells through
 * GridRow.AddCells along with its row index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scrpts
{
    public class GameGridControler : MonoBehaviour
    {
        [Header("UI Settings")]
        public Vector2Int GridSize;

        [Space(10)]
        public Transform GridContainer;
        [Space(10)]
        [SerializeField]
        private GameObject RowPrefab;
        [SerializeField]
        private GameObject CellPrefab;

        private Vector2Int _LastGridSize;

        private void Awake()
        {
            _LastGridSize = Vector2Int.zero;
        }

        private void Update()
        {
            if (_LastGridSize != GridSize)
            {
                UpdateGrid(GridSize);
                _LastGridSize = GridSize;
            }
        }

        private void UpdateGrid(Vector2Int gridSize)
        {
            RemoveRows();
            AddRows(gridSize);
        }

        private void RemoveRows()
        {
            for (int i = 0; i < GridContainer.transform.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so old rows still count in
                // childCount while AddRows appends the new ones.
                Destroy(GridContainer.transform.GetChild(i).gameObject);
            }
        }

        private void AddRows(Vector2Int gridSize)
        {
            for (int i = 0; i < gridSize.y; i++)
            {
                GameObject rowObject = Instantiate(RowPrefab, GridContainer.transform);
                rowObject.GetComponent<GridRow>().AddCells.Invoke(CellPrefab, gridSize.x, i);
            }
        }
    }
}
