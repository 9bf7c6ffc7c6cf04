// Stand-in for the Unity engine (not Unity's code): nothing is drawn; what would be drawn is state
// that can be read back. Physics2D casts rays against box colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(Material source = null)
        {
            if (source is not null)
            {
                color = source.color;
            }
        }

        // Shader state is drawing only.
        public void EnableKeyword(string keyword)
        {
        }

        /// <summary>
        /// The value is ignored, so color keeps its old value in this stub, whereas in Unity
        /// setting the material's main color property through SetColor also changes Material.color.
        /// </summary>
        public void SetColor(string name, Color value)
        {
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

        public int vertexCount => vertices.Length;
    }

    public class MeshFilter : MonoBehaviour
    {
        public Mesh mesh;
    }

    public class MeshRenderer : MonoBehaviour
    {
        public Material material;
    }

    public class LineRenderer : MonoBehaviour
    {
        public Material material;
        public float startWidth;
        [SerializeField]
        private List<Vector3> positions = new List<Vector3>();

        public int positionCount
        {
            get => positions.Count;
            set
            {
                if (value < positions.Count)
                {
                    positions.RemoveRange(value, positions.Count - value);
                }
                positions.AddRange(new Vector3[Math.Max(0, value - positions.Count)]);
            }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];

        // Never called by the game (LaserSystem.CutSegment); it only needs to compile.
        public void BakeMesh(Mesh mesh, Camera camera, bool useTransform)
        {
        }
    }

    public class Camera : MonoBehaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        /// <summary>
        /// The first camera tagged MainCamera is returned without checking that it is enabled,
        /// unlike Unity, which returns only an enabled one.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        // An orthographic camera over a screen of 1920 x 1080 pixels.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = orthographicSize * 2 / 1080;
            return transform.position + new Vector3((position.x - 960) * unit, (position.y - 540) * unit, position.z);
        }
    }

    public class Collider2D : MonoBehaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
    }

    // Never called by the game (LaserSystem.CutSegment); it only needs to compile.
    public class PolygonCollider2D : Collider2D
    {
        public int pathCount;

        public void SetPath(int index, Vector2[] points)
        {
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
    }

    public static class Physics2D
    {
        // Hits sorted by distance; a ray that starts inside a box hits it at its origin.
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit2D>();
            // Only box colliders are tested, so a PolygonCollider2D or any other Collider2D is
            // never hit, unlike Unity, where every 2D collider shape can be hit; no layer mask is
            // taken either.
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled))
            {
                Quaternion rotation = box.transform.rotation;
                Quaternion inverse = Quaternion.Inverse(rotation);
                Vector2 relative = origin - (Vector2)box.transform.position;
                Vector2 start = inverse * (Vector3)relative - (Vector3)box.offset;
                Vector2 way = inverse * (Vector3)direction;
                float enter = 0, exit = distance;
                int axis = -1;
                for (int k = 0; k < 2; k++)
                {
                    float o = k == 0 ? start.x : start.y, d = k == 0 ? way.x : way.y, half = (k == 0 ? box.size.x : box.size.y) / 2;
                    if (Math.Abs(d) < 1e-7f)
                    {
                        exit = Math.Abs(o) <= half ? exit : -1;
                        continue;
                    }
                    float near = Math.Min((-half - o) / d, (half - o) / d), far = Math.Max((-half - o) / d, (half - o) / d);
                    if (near > enter)
                    {
                        enter = near;
                        axis = k;
                    }
                    exit = Math.Min(exit, far);
                }
                if (enter > exit)
                {
                    continue;
                }
                Vector2 normal = axis < 0 ? direction * -1
                    : rotation * (axis == 0 ? new Vector3(-Math.Sign(way.x), 0, 0) : new Vector3(0, -Math.Sign(way.y), 0));
                hits.Add(new RaycastHit2D { collider = box, point = origin + direction * enter, normal = normal, distance = enter });
            }
            hits = hits.OrderBy(h => h.distance).Take(results.Length).ToList();
            hits.CopyTo(results);
            return hits.Count;
        }
    }
}
