/*
 * Draws a laser beam for a draggable object with a LineRenderer, tracing it with 2D raycasts that
 * bounce off mirrors, and reports the object's placement to save listeners. Pick-up and drop
 * arrive through the OnPickUp and OnDropDown delegates, which Awake wires in a fixed order to
 * clearing, redrawing and the save and remove handlers; UpdatePosition moves the beam origin.
 * Every laser also redraws when any laser or mirror drop is broadcast through the static drop
 * events, so beams react to pieces moved elsewhere. The beam is traced only while the parent's
 * ActuallyRowType is GameGrid, which Update refreshes each frame.
 */
using Scrpts.UI.Drag___Drop_System;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Scrpts.UI
{
    public class LaserSystem : MonoBehaviour
    {
        public Action OnPickUp;
        public Action OnDropDown;
        /// <summary>
        /// Takes a world position, moves the beam origin there and re-reads the direction from the
        /// parent's rotation.
        /// </summary>
        public Action<Vector2> UpdatePosition;
        public Action UpdateLaser;

		/// <summary>
		/// Mirrors already hit along the current beam, in hit order. Only the last one is checked,
		/// to keep a reflected leg from hitting the mirror it starts on.
		/// </summary>
		[SerializeField]
		private List<MirrorSystem> mirrors = new List<MirrorSystem> ();
		[SerializeField]
		private Vector3 StartPosition;
		/// <summary>
		/// Beam angle in degrees, taken from the z Euler angle; 0 points along +x.
		/// </summary>
		[SerializeField]
		private float DegresDirection;
		/// <summary>
		/// Copy of the LineRenderer's positions in the same order and count, so its last two
		/// entries give the most recent beam leg.
		/// </summary>
		[SerializeField]
		private List<Vector2> savedPoints;
		[SerializeField]
		private List<Vector2> savedSegmentPoints;
		private LineRenderer lineRenderer;
		[SerializeField]
		private float laserDistance;
        [SerializeField]
        private bool IsOnGrid;
        [SerializeField]
        private bool IsOnInventory;
        /// <summary>
        /// Grid coordinates from the last save, used to remove that entry on the next pick-up even
        /// after the object has moved.
        /// </summary>
        [SerializeField]
        private Vector2Int LastPosition;
        /// <summary>
        /// Arguments: grid position (column, row), world position, Euler rotation, beam color,
        /// editable flag, on-grid flag, on-inventory flag.
        /// </summary>
        public static event Action<Vector2Int, Vector3, Vector3, Color, bool, bool, bool> SaveData;
        public static event Action<Vector2Int, bool, bool> RemoveData;
        public static event Action<ObjectUIExtension> OnPickUpLaser;
        public static event Action OnDropDownLaser;

        private void Awake()
        {
            InitializeProperties();
            // UpdateLaser is a delegate field, so each later += UpdateLaser copies its invocation
            // list as it stands at that moment; UpdateLaserProcess must therefore be added first.
            UpdateLaser += UpdateLaserProcess;
            UpdatePosition += OnUpdatePosition;
            MirrorSystem.OnDropDownMirror += UpdateLaser;
            OnDropDownLaser += UpdateLaser;
            // Handlers run in subscription order. On pick-up the beam is cleared, the pick-up is
            // broadcast, then the saved entry is removed. On drop the delayed broadcast is
            // scheduled, the beam is redrawn, then the placement is saved.
            OnPickUp += ClearLaser;
            OnPickUp += PickUpHandler;
            OnDropDown += DropDownHandler;
            OnDropDown += UpdateLaser;
            OnPickUp += RemoveLaserData;
            OnDropDown += SaveLaserData;
        }
        private void OnDestroy()
        {
            // Static events keep references to their handlers, so every subscription is removed
            // here, including those on static events, to stop calls into a destroyed component.
            OnPickUp -= RemoveLaserData;
            OnDropDown -= SaveLaserData;
            OnDropDown -= UpdateLaser ;
            OnDropDown -= DropDownHandler;
            OnPickUp -= PickUpHandler;
            OnPickUp -= ClearLaser;
            OnDropDownLaser -= UpdateLaser;
            MirrorSystem.OnDropDownMirror -= UpdateLaser;
            UpdatePosition -= OnUpdatePosition;
            UpdateLaser -= UpdateLaserProcess;
        }
        void Start()
        {
            IsOnGrid = false;
        }
        void Update()
        {
            // The laser sits under the dragged ObjectUIExtension, so the placement flags come from
            // that parent's ActuallyRowType, which changes only during a drag.
            IsOnGrid = transform.parent.TryGetComponent(out ObjectUIExtension main) && main.ActuallyRowType == PanelUIExtension.Type.GameGrid;
            IsOnInventory = transform.parent.TryGetComponent(out ObjectUIExtension backpack) && backpack.ActuallyRowType == PanelUIExtension.Type.Backpack;
        }

        private void InitializeProperties()
		{
			lineRenderer = GetComponent<LineRenderer>();

            // Aligns with the parent's rotation and caches its z angle; for example, a parent
            // rotated 90 degrees gives a beam pointing along +y.
            transform.rotation = transform.parent.rotation;
            DegresDirection = transform.rotation.eulerAngles.z;
            StartPosition = transform.position;
		}

        private void OnUpdatePosition(Vector2 position)
        {
            transform.position = position;
            StartPosition = position;

            transform.rotation = transform.parent.rotation;
            DegresDirection = transform.rotation.eulerAngles.z;
        }
        private void UpdateLaserProcess()
        {
            // Each redraw starts from an empty beam and an empty mirror list, so no points from a
            // previous layout remain; off the grid the beam stays empty.
            ClearLaser();

            if (!IsOnGrid)
                return;

            AddLaserPoint(StartPosition);

            // Unit direction from the angle: 0 degrees gives (1, 0), 90 gives about (0, 1), 180
            // about (-1, 0).
            float x = Mathf.Cos(Mathf.Deg2Rad * DegresDirection);
            float y = Mathf.Sin(Mathf.Deg2Rad * DegresDirection);

            Vector2 direction = new Vector2(x, y);

            OnUpdateLaser(StartPosition, direction, laserDistance);
        }
        private void OnUpdateLaser(Vector3 _startPos, Vector2 direction, float _laserDistance)
        {
            // Ray normalizes its direction, which matters for reflected directions that are not
            // unit length. The default end point lies at the full remaining distance along the
            // ray.
            Ray ray = new Ray(_startPos, direction);

            Vector2 hitPos = ray.GetPoint(_laserDistance);

            RaycastHit2D[] hits = new RaycastHit2D[100];
            // At most 100 hits are collected; any further hits are ignored.
            int hitCount = Physics2D.RaycastNonAlloc(ray.origin, ray.direction, hits, _laserDistance);

            MirrorSystem mirrorSystem = null;
            bool isHit = false;
            RaycastHit2D hit =new RaycastHit2D();


            for (int i = 0; i < hitCount; i++)
            {
              // A non-reflective collider ends the beam at its hit point. One under this laser's
              // own transform is ignored on the first leg, when only the start point exists, and
              // blocks only reflected legs; any other one always blocks, because the start point
              // is already recorded.
              if (hits[i].collider.TryGetComponent(out NonReflectiveObject nonReflective))
              {
                 if ((nonReflective.transform.parent == transform && lineRenderer.positionCount > 1) || 
                    (nonReflective.transform.parent != transform && lineRenderer.positionCount >= 1))
                 {
                    hit = hits[i];
                    hitPos = hit.point;
                    break;
                 }
              }
              if (hits[i].collider.TryGetComponent(out MirrorSystem mirror))
                {
                    // Skips the mirror this leg starts from, which is the last one recorded. The
                    // leg ends at the mirror's centre rather than at the contact point, so the
                    // next leg starts from that centre.
                    if ((mirrors.Count > 0 && mirrors[mirrors.Count - 1] != mirror) || mirrors.Count <= 0)
                    {
                        hit = hits[i];
                        mirrorSystem = hit.collider.GetComponent<MirrorSystem>();
                        hitPos = mirrorSystem.transform.position;
                        isHit = true;
                        break;
                    }
                }
            }
            List<LaserSegment> segments = new List<LaserSegment>();
            for (int i = 0; i < hitCount; i++)
            {
                if (hits[i].collider.TryGetComponent(out LaserSegment segment))
                {

                    if (segment.transform.parent.gameObject != gameObject)
                    {
                        segments.Add(segment);
                    }
                }
            }
            
            Color color = lineRenderer.material.color;

            foreach (var seg in segments)
            {
                color = Color.Lerp(color, seg.segmentColor, 0.5f);
                color.a = 1f;
            }

            // The end point is always added, whether it is a block, a mirror centre or the
            // full-length end.
            AddLaserPoint(hitPos);

            if (isHit)
            {
                OnHitMirror(mirrorSystem);
                // savedPoints now ends with this leg's start and end, so the remaining budget
                // subtracts the leg's length. For example, a budget of 20, a start at (0, 0) and a
                // mirror at (0, 5) leave 15.
                Vector2 newStartPos = savedPoints[savedPoints.Count - 1];
                Vector2 previousPos = savedPoints[savedPoints.Count - 2];

                float RemainingLaseDistance = _laserDistance - Vector2.Distance(previousPos, newStartPos);

                // StartCoroutine runs the body up to its first yield immediately, so each
                // reflected leg is traced at once, one nested call per mirror, until a leg hits no
                // new mirror.
                StartCoroutine(UpdateLaserReflection(RemainingLaseDistance, hit));
            }
        }
        private IEnumerator UpdateLaserReflection(float remainingLaseDistance, RaycastHit2D hit)
        {
            Vector2 newStartPos = savedPoints[savedPoints.Count - 1];
            Vector2 previousPos = savedPoints[savedPoints.Count - 2];

            // Reflects the incoming leg about the hit normal; for example, incoming (0, 5) with
            // normal (0, -1) becomes (0, -5).
            Vector2 reflectDir = Vector2.Reflect(newStartPos - previousPos, hit.normal);

            OnUpdateLaser(newStartPos, reflectDir, remainingLaseDistance);

            yield break;
        }
		private void AddLaserPoint(Vector2 position)
		{
			// Writes at index savedPoints.Count after growing positionCount, which keeps both
			// lists aligned only if their counts matched before the call.
			lineRenderer.positionCount += 1;
			lineRenderer.SetPosition(savedPoints.Count, position);
			savedPoints.Add(position);
		}
        private void RemovePoint(int index)
        {
            List<Vector2> tempList = new List<Vector2>();

            for (int i = 0; i < savedPoints.Count; i++)
            {
                if (i != index)
                {
                    Vector2 point = lineRenderer.GetPosition(i);
                    tempList.Add(point);
                }
            }

            RemoveAllPoints();

            for (int i = 0; i < tempList.Count; i++)
            {
                AddLaserPoint(tempList[i]);
            }
        }
        private void RemovePoint(Vector2 point)
        {
            RemovePoint(savedPoints.FindIndex(value => value == point));
        }
        private void RemoveAllPoints()
        {
            savedPoints.Clear();
            lineRenderer.positionCount = 0;
        }
        private void RemoveAllMirrors()
        {
            mirrors.Clear();
        }
        private void OnHitMirror(MirrorSystem mirror)
        {
            mirrors.Add(mirror);
        }
        /// <summary>
        /// Points and mirror history are reset together; a leftover mirror list could make the
        /// first mirror of a new beam be skipped.
        /// </summary>
        private void ClearLaser()
        {
            RemoveAllPoints();
            RemoveAllMirrors();
        }
        private void AddLaserSegment(Vector2 position, Color color)
        {
            savedSegmentPoints.Add(position);

            if (savedSegmentPoints.Count <= 1)
                return;

            Vector2 previous = savedSegmentPoints[savedSegmentPoints.Count - 2];
            Vector2 current = savedSegmentPoints[savedSegmentPoints.Count - 1];

            LaserSegment mesh = CutSegment(previous, current);

            mesh.transform.SetParent(transform);
            mesh.transform.SetSiblingIndex(0);

            mesh.ApplyColor(color, lineRenderer.material);
        }
        private void RemoveAllSegments()
        {
            savedSegmentPoints.Clear();

            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
        /// <summary>
        /// Creates a standalone object whose mesh is a bake of the whole current LineRenderer as
        /// seen by the main camera, gives it a polygon collider around the last quad of that mesh,
        /// and returns the LaserSegment added to it.
        /// </summary>
        public LaserSegment CutSegment(Vector2 startPos, Vector2 endPos)
        {
            GameObject newSegmentObj = new GameObject("LineRenderer");

            Mesh mesh = new Mesh();

            Vector3 position = newSegmentObj.transform.position;
            // Offsets z by 0.01 for each existing child of this laser, so successive segments sit
            // at different depths.
            newSegmentObj.transform.position = new Vector3(position.x, position.y, position.z + 0.01f * transform.childCount);

            newSegmentObj.AddComponent<MeshFilter>();
            newSegmentObj.GetComponent<MeshFilter>().mesh = mesh;

            lineRenderer.BakeMesh(mesh, Camera.main, true);

            PolygonCollider2D polygonCollider2D = newSegmentObj.AddComponent<PolygonCollider2D>();

            // The last four vertices form the final quad, with the last two taken in reverse order
            // for the outline path.
            Vector2 v1 = mesh.vertices[mesh.vertexCount - 4];
            Vector2 v2 = mesh.vertices[mesh.vertexCount - 3];
            Vector2 v3 = mesh.vertices[mesh.vertexCount - 1];
            Vector2 v4 = mesh.vertices[mesh.vertexCount - 2];

            polygonCollider2D.pathCount = 1;
            polygonCollider2D.SetPath(0, new Vector2[] { v1, v2, v3, v4});

            newSegmentObj.AddComponent<MeshRenderer>();

            return newSegmentObj.AddComponent<LaserSegment>();
        }
        private void DropDownHandler()
        {
            StartCoroutine(OnDropDownLaserDelayed());
        }
        private IEnumerator OnDropDownLaserDelayed()
        {
            // Waits for the end of the frame and then a fixed update, so listeners redraw after
            // this frame's moves and after a physics step.
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();
            OnDropDownLaser?.Invoke();
        }
        private void PickUpHandler()
        {
            // Sends the parent ObjectUIExtension, which is the object actually being dragged.
            OnPickUpLaser?.Invoke(transform.parent.GetComponent<ObjectUIExtension>());
        }
        private void SaveLaserData()
        {
            // Only placements on the grid or in the backpack are saved; anywhere else nothing is
            // sent and LastPosition keeps its old value.
            if (!IsOnGrid && !IsOnInventory)
                return;

            Transform main = transform.parent;
            Transform cell = main.parent;

            // main is the dragged object, cell is its panel and cell.parent is the row, so x is
            // the column index within the row and y is the row index.
            Vector2Int GridPosition = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());
            Vector3 position = main.position;
            Vector3 rotation = main.rotation.eulerAngles;
            Color color = lineRenderer.material.color;

            bool isEditable = transform.parent.GetComponent<ObjectUIExtension>().EditableObject;
            SaveData?.Invoke(GridPosition, position, rotation, color, isEditable, IsOnGrid, IsOnInventory);

            LastPosition = GridPosition;
        }
        private void RemoveLaserData()
        {
            if (!IsOnGrid && !IsOnInventory)
                return;

            // Uses the flags and LastPosition from before the pick-up, because ActuallyRowType
            // changes only once dragging starts.
            RemoveData?.Invoke(LastPosition, IsOnGrid, IsOnInventory);
        }
    }   
}
