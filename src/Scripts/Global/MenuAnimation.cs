/*
 * Animates a laser line on the menu. Each physics step the LineRenderer gets one point at the
 * laser origin plus one point per unlocked vertex. The newest segment grows from the previous
 * point toward the next vertex, and reaching that vertex within 0.15 units unlocks the next one
 * and resets the growth timer. When a drawn point sits on the star, the star spins instead, and
 * after four counted turns the animation restarts from the first vertex.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Scrpts
{
    public class MenuAnimation : MonoBehaviour
    {
        [SerializeField]
        private float speed = 5f;
        [SerializeField]
        private Transform star;
        [SerializeField]
        private Transform[] vertices;
        [SerializeField]
        private Transform laserTransform;

        private LineRenderer laserRenderer;

        private int verticesCount;

        private float time;

        private Vector3 lastPos;

        private int countOfStarRotation;

        private void Awake()
        {
            laserRenderer = laserTransform.GetComponent<LineRenderer>();
            verticesCount = 1;
        }

        private void FixedUpdate()
        {
            // time is the distance in world units the tip has moved along the current segment;
            // with speed 5 and 0.02 s steps it grows by 0.1 per step.
            time += Time.fixedDeltaTime * speed;
            // Index 0 is the origin, so a count of 1 + verticesCount gives one renderer slot per
            // unlocked vertex.
            laserRenderer.positionCount = 1 + verticesCount;
            DrawLaser();
        }

        private void DrawLaser()
        {
            laserRenderer.SetPosition(0, laserTransform.position);
            // i starts at -1 so that i names the point the segment starts from (-1 meaning the
            // laser origin) and j the vertex it heads to, stored at renderer index j + 1.
            for (int i = -1; i < verticesCount - 1; i++)
            {
                int j = i + 1;

                // Checks the position stored in an earlier step, not the one about to be written;
                // while any such point is within 0.15 of the star, the star turns by 125 degrees
                // per second and nothing else is drawn.
                if (Vector3.Distance(laserRenderer.GetPosition(j + 1), star.transform.position) < 0.15f)
                {
                    star.transform.eulerAngles = new Vector3(star.transform.eulerAngles.x, star.transform.eulerAngles.y, star.transform.eulerAngles.z + (Time.fixedDeltaTime * 25 * 5));

                    // One turn is counted each time the z angle passes within one step's worth of
                    // 30 degrees.
                    if (Math.Abs(star.transform.eulerAngles.z - 30) < Time.fixedDeltaTime)
                    {
                        countOfStarRotation++;
                    }

                    // After the fourth counted turn the star snaps back to 30 degrees and the
                    // laser restarts from the origin with one vertex.
                    if (countOfStarRotation == 4)
                    {
                        star.transform.eulerAngles = new Vector3(0, 0, 30f);
                        verticesCount = 1;
                        time = 0;
                        countOfStarRotation = 0;
                    }
                    return;
                }

                // Only the last unlocked vertex is animated; every earlier vertex is placed
                // directly further down.
                if (j == (verticesCount - 1))
                {
                    Vector3 _old = i >= 0 ? vertices[i].position : laserTransform.position;
                    Vector3 _vert = vertices[j].position;
                    Vector3 _dirToVert = (_vert - _old).normalized;

                    lastPos = _old + _dirToVert * time;

                    laserRenderer.SetPosition(j + 1, lastPos);

                    // Once all vertices are unlocked the count stops rising, but time still
                    // resets, so the final segment regrows from its start.
                    if (Vector3.Distance(lastPos, _vert) < 0.15f)
                    {
                        if (verticesCount < vertices.Length)
                        {
                            verticesCount++;
                        }
                        time = 0f;
                    }
                    return;
                }

                laserRenderer.SetPosition(j + 1, vertices[j].position);
            }
        }
    }
}
