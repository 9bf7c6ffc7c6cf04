// Stand-in for Unity's UI package, its event system and TextMesh Pro (not their code): images,
// buttons, layout groups and text, as state that can be read back.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }

        // A listener on an object inside a copied tree points to the copy.
        internal UnityEvent Copy(Dictionary<Object, Object> map)
        {
            var copy = new UnityEvent();
            foreach (UnityAction call in calls)
            {
                copy.calls.Add(call.Target is Object target && map.TryGetValue(target, out Object to)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), to, call.Method)
                    : call);
            }
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public bool raycastTarget = true;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    // Lays the active children out in a row or a column, spacing pixels apart.
    public abstract class HorizontalOrVerticalLayoutGroup : MonoBehaviour
    {
        public float spacing;

        internal abstract Vector3 Step { get; }

        internal void Arrange()
        {
            int index = 0;
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelf)
                {
                    // Positions ignore each child's size and any padding, unlike Unity's layout
                    // groups, which add the child sizes to the spacing.
                    child.localPosition = Step * (spacing * index++);
                }
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override Vector3 Step => new Vector3(1, 0, 0);
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override Vector3 Step => new Vector3(0, -1, 0);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public abstract class TMP_InputValidator : UnityEngine.Object
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
