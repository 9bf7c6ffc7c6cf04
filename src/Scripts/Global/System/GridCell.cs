/*
 * Grid cell that caches its own transform in Awake; GridRow calls UpdateGridCell after creating
 * each cell.
 */
using UnityEngine;

namespace Scrpts
{
    public class GridCell : MonoBehaviour
    {
        [SerializeField]
        private Transform _tranform;

        private void Awake()
        {
            _tranform = transform;
        }

        public void UpdateGridCell()
        {

        }
    }
}
