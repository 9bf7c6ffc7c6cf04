/*
 * Marks a UI panel as a drop slot of one kind and decides which kinds of dragged object it
 * accepts.
 */
using UnityEngine;

namespace Scrpts.UI.Drag___Drop_System
{
    public class PanelUIExtension : MonoBehaviour
    {
        public enum Type
        {
            GameGrid,
            Shop,
            Backpack,
            EditorSpawner,
            None
        }
        [SerializeField]
        private Type type;

        /// <summary>
        /// Hides object.GetType for this class, so callers get the panel's kind rather than a
        /// System.Type.
        /// </summary>
        public Type GetType()
        {
            return type;
        }
        /// <summary>
        /// Grid, Shop and Backpack objects fit any panel except Shop and EditorSpawner panels;
        /// EditorSpawner objects fit any panel except EditorSpawner panels; None fits nowhere. For
        /// example, a Shop object over a Backpack panel returns true.
        /// </summary>
        public bool CanDropObject(Type objectType)
        {
            if (objectType == Type.GameGrid)
            {
                return type != Type.Shop && type != Type.EditorSpawner;
            }
            else if (objectType == Type.Shop)
            {
                return type != Type.Shop && type != Type.EditorSpawner;
            }
            else if(objectType == Type.Backpack)
            {
                return type != Type.Shop && type != Type.EditorSpawner;
            }
            else if(objectType == Type.EditorSpawner)
            {
                return type != Type.EditorSpawner;
            }
            return false;
        }
    }
}
