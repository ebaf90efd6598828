/*
 * Numbered dots that the user joins in order by dragging, with each segment checked by
 * PathGesture. Every dot shares the static list dots and the static currentIndex. ClearPoints
 * resets them, Create instantiates a dot, and Initialize appends the dot, numbers it and places
 * its label. A drag that begins on the current dot tracks the segment to the next dot and feeds
 * each pointer sample to PathGesture.GestureAccuracy. When a dot is reached, the same drag moves
 * on to the following segment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.Input
{
    public class Dot : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public static readonly string CONTAINER_NAME = "Dot";
        public static readonly string PREFAB_NAME = "Dot";
        private static readonly float TEXT_DISTANCE_FROM_DOT = 20f;

        [SerializeField] private Text m_text;

        private static float accuracy = 0.1f;
        private static float scaleMultiplier = 1f;
        
        /// <summary>
        /// A dot's index is its position in this list, so the order of Initialize calls is the
        /// order the user must follow.
        /// </summary>
        public static List<Dot> dots = new List<Dot>();
        /// <summary>
        /// The dot the next segment starts from; it reaches dots.Count - 1 when the whole sequence
        /// is done.
        /// </summary>
        public static int currentIndex = 0;

        private int m_index;
        private bool m_validDrag;


        //declare delegate datatype and construct the delegate using events
        public event DragDelegate DragStart;
        public event DraggingDelegate Drag;
        public event DragDelegate DragSuccess;
        public event DragFailDelegate DragFail;

        public delegate void DragDelegate(Dot point);
        public delegate void DraggingDelegate(Vector2 position);
        public delegate void DragFailDelegate();

        public int index { get { return m_index; } }
        
        /// <summary>
        /// Dot objects are not destroyed here. Call this before building a new sequence, because
        /// Initialize takes each index from the list position.
        /// </summary>
        public static void ClearPoints()
        {
            dots.Clear();
            currentIndex = 0;
        }
        
        public static void SetAccuracy(float acc)
        {
            accuracy = acc;
        }

        public static void SetScale(float scale)
        {
            scaleMultiplier = scale;
        }

        /// <summary>
        /// pos is a world position, set after parenting. The dot is not in dots until Initialize
        /// runs on it.
        /// </summary>
        public static Dot Create(Vector3 pos, Transform parent = null)
        {
            GameObject go = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            go.name = CONTAINER_NAME;
            go.transform.SetParent(parent, false);
            go.transform.position = pos;
            go.transform.localScale = Vector3.one;
            return go.GetComponent<Dot>();
        }

        public void OnBeginDrag(PointerEventData pointerEvent)
        {
            // Only the dot the sequence is waiting on can start a drag, and never the last dot.
            // With three dots and currentIndex 0, only dot 0 starts tracking.
            if (currentIndex == m_index && m_index < dots.Count - 1)
            {
                PathGesture.StartTrackingGesture(dots[currentIndex], dots[currentIndex + 1], accuracy, scaleMultiplier);
                m_validDrag = true;
                if (DragStart != null)
                    DragStart(this);
            }
        }
        
        public void OnDrag (PointerEventData pointerEvent)
        {
            if (m_validDrag)
            {
                Camera cam = Camera.main;
                Vector3 pos = pointerEvent.position;
                if (cam != null)
                {
                    // Projects the screen point to this dot's depth so that PathGesture compares
                    // world positions; without a main camera the screen position is used as it is.
                    pos = cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, transform.position.z - cam.transform.position.z));
                }

                bool[] succeeded = PathGesture.GestureAccuracy(pos);

                if (succeeded[0]) //if pointer does not leave the gesture path
                {
                    if (succeeded[1]) //if stylus reaches the endpoint
                    {
                        // The reached dot is reported before currentIndex moves onto it. All
                        // events fire on the dot where the drag began.
                        if (DragSuccess != null)
                            DragSuccess(dots[currentIndex + 1]);
                        currentIndex++;
                        // After the last dot, tracking ends; otherwise it restarts from the dot
                        // just reached.
                        if (currentIndex == dots.Count - 1)
                        {
                            m_validDrag = false;
                        }
                        else
                        {
                            PathGesture.StartTrackingGesture(dots[currentIndex], dots[currentIndex + 1], accuracy, scaleMultiplier);
                        }
                        
                    }
                    else
                    {
                        
                        if (Drag != null)
                            Drag(pointerEvent.position);
                    }
                }
                else
                {
                    m_validDrag = false;
                    if (DragFail != null)
                        DragFail();
                }
            }
        }

        public void OnEndDrag(PointerEventData pointerEvent)
        {
            if (m_validDrag)
            {
                Camera cam = Camera.main;
                Vector3 pos = pointerEvent.position;
                if (cam != null)
                {
                    pos = cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, transform.position.z - cam.transform.position.z));
                }

                bool[] succeeded = PathGesture.GestureAccuracy(pos);

                if (succeeded[0] && succeeded[1])
                {
                    if (DragSuccess != null)
                        DragSuccess(dots[currentIndex + 1]);
                    currentIndex++;
                    m_validDrag = false;
                }
                else
                {
                    m_validDrag = false;
                    // No failure is raised if the pointer is still on the path and this drag has
                    // already finished a segment. For example, start at dot 0, reach dot 1,
                    // release short of dot 2, and nothing fires.
                    if (DragFail != null && !(succeeded[0] && currentIndex > m_index))
                        DragFail();
                }
            }
        }

        public void Initialize()
        {
            dots.Add(this);
            m_index = dots.IndexOf(this);
            m_text.text = (m_index+1).ToString();

            // The second dot also places the first dot's label, pointing away from the second dot.
            if (m_index == 1)
            {
                Vector3 dir = (dots[m_index - 1].transform.position - dots[m_index].transform.position).normalized;
                dir = dir * TEXT_DISTANCE_FROM_DOT;
                dir.z = transform.position.z;
                dots[0].SetTextPosition(dir);
            }

            if (m_index >= 1)
            {
                // With dot 0 at (0,0) and dot 1 at (100,0), dot 1's label goes to (20,0) and dot
                // 0's label to (-20,0), with z taken from this dot.
                Vector3 dir = (dots[m_index].transform.position - dots[m_index - 1].transform.position).normalized;
                dir = dir * TEXT_DISTANCE_FROM_DOT;
                dir.z = transform.position.z;
                SetTextPosition(dir);
            }
        }

        public void SetTextPosition(Vector3 pos)
        {
            m_text.transform.localPosition = pos;
        }
    }
}
