/*
 * Dispatches touch input each frame to registered listeners in descending priority order, and a
 * listener can stop further dispatch by returning true. On Android and iPhone players it forwards
 * Input.touches. Elsewhere it builds one-element Touch arrays from the left mouse button, so the
 * same listeners work with a mouse. Listeners are kept as ListState entries identified by listener
 * alone and re-sorted on every add. Each dispatch iterates a snapshot array, so callbacks may add
 * or remove listeners without breaking the loop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Manager.TouchManager
{
    public class TouchProcessor : MonoBehaviour
    {
        /// <summary>
        /// TAG
        /// </summary>
        private const string TAG = "unity-->TouchProcessor";

        /// <summary>
        /// Sample priority levels; any int is accepted, and larger values are dispatched first.
        /// </summary>
        public static int PRIORITY_NORMAL = 1;
        public static int PRIORITY_MID = 5;
        public static int PRIORITY_MAX = 9;

        public interface ITouchEventListener
        {
            /// <summary>
            /// 监听触摸
            /// </summary>
            /// <param name="touch">触摸列表</param>
            /// <returns>true:消耗触摸，false不消耗不消耗就会往下层传 优先级会覆盖这个</returns>
            bool OnTouchEvent(Touch[] touch);
        }

        /// <summary>
        /// 优先级list
        /// </summary>
        public class ListState
        {
            /// <summary>
            /// A <see cref="ITouchEventListener"/>
            /// </summary>
            public ITouchEventListener listener;
            /// <summary>
            /// 优先级，越大越先处理
            /// </summary>
            public int priority = PRIORITY_NORMAL;

            /// <summary>
            /// Equality ignores priority and compares listener references, so an entry can be found
            /// by a probe carrying any priority.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                ListState fObj = obj as ListState;

                if (fObj == null)
                {
                    return false;
                }

                return listener == fObj.listener;
            }

            /// <summary>
            /// Hashes the listener so entries sharing a listener get the same hash, matching
            /// Equals.
            /// </summary>
            public override int GetHashCode()
            {
                if (listener != null)
                {
                    return listener.GetHashCode();
                }

                return base.GetHashCode();
            }
        }

        /// <summary>
        /// 优先级列表
        /// </summary>  
        private List<ListState> mList = new List<ListState>();

        // Update is called once per frame
        private void Update()
        {
            // Only Android and iPhone players read real touches; every other platform, including
            // the editor, emulates them from the mouse.
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer)
            {
                ProcessTouchEvent();
            }
            else
            {
                ProcessMouseEvent();
            }
        }

        /// <summary>
        /// 增加通知
        /// </summary>
        /// <param name="listener">Listener.</param>
        public void AddListener(ITouchEventListener listener)
        {
            AddListener(PRIORITY_NORMAL, listener);
        }

        /// <summary>
        /// 增加通知
        /// </summary>
        /// <param name="priority">优先级</param>
        /// <param name="listener">Listener.</param>
        public void AddListener(int priority, ITouchEventListener listener)
        {
            ListState iListener = new ListState();
            {
                iListener.priority = priority;
                iListener.listener = listener;
            }

            // Contains and Remove match on listener only, so re-adding a registered listener
            // replaces its old entry and changes its priority. Example: adding L at 1 and then at
            // 9 leaves one entry for L, with priority 9.
            if (mList.Contains(iListener))
            {
                mList.Remove(iListener);
            }

            mList.Add(iListener);

            // Sorts in descending priority, so 1, 9, 5 becomes 9, 5, 1. List.Sort is not stable,
            // so entries of equal priority have no guaranteed relative order.
            mList.Sort(new System.Comparison<ListState>((a, b) =>
            {
                return b.priority - a.priority;
            }));
        }

        /// <summary>
        /// 移除侦听器
        /// </summary>
        /// <param name="listener">Listener.</param>
        public void RemoveListener(ITouchEventListener listener)
        {
            // The probe's priority does not matter, because Equals compares only the listener;
            // removing an unregistered listener changes nothing.
            mList.Remove(new ListState
            {
                priority = PRIORITY_NORMAL,
                listener = listener
            });
        }

        /// <summary>
        /// 监听触摸事件
        /// </summary>
        void ProcessTouchEvent()
        {
            // Nothing is dispatched on frames without touches or without listeners.
            if (Input.touchCount >= 1 && mList.Count > 0)
            {
                // Copying first means a callback that adds or removes listeners does not modify
                // the list being enumerated.
                ListState[] array = mList.ToArray();
                foreach (var item in array)
                {
                    if (item != null && item.listener != null)
                    {
                        // A true return ends this frame's dispatch, so lower-priority listeners
                        // never see these touches. Example: with priorities 9, 5, 1, if the 9
                        // listener returns true, the 5 and 1 listeners are skipped.
                        if (item.listener.OnTouchEvent(Input.touches) == true)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 监听Mouse事件 模拟 摸 按 松
        /// </summary>
        void ProcessMouseEvent()
        {
            // Order within a frame is Ended, then Moved, then Began. On a click frame only Began
            // is sent; Moved starts from the next frame the button is held.
            if (Input.GetMouseButtonUp(0))
            {
                // Touch is a struct, so every field not set here keeps its default, such as
                // fingerId 0 and a zero deltaPosition.
                Touch[] ts = new Touch[1];
                ts[0] = new Touch();
                ts[0].phase = TouchPhase.Ended;
                // mousePosition is a Vector3 in screen pixels; only x and y are kept.
                ts[0].position = new Vector2
                {
                    x = Input.mousePosition.x,
                    y = Input.mousePosition.y
                };

                // Uses the same snapshot-and-stop dispatch as for real touches.
                ListState[] array = mList.ToArray();
                foreach (var item in array)
                {
                    if (item != null && item.listener != null)
                    {
                        if (item.listener.OnTouchEvent(ts) == true)
                        {
                            break;
                        }
                    }
                }
            }

            // Sent every frame the button is held after the press frame, even when the cursor
            // has not moved.
            if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
            {
                Touch[] ts = new Touch[1];
                ts[0] = new Touch();
                ts[0].phase = TouchPhase.Moved;
                ts[0].position = new Vector2
                {
                    x = Input.mousePosition.x,
                    y = Input.mousePosition.y
                };

                // Uses the same snapshot-and-stop dispatch, once per held frame.
                ListState[] array = mList.ToArray();
                foreach (var item in array)
                {
                    if (item != null && item.listener != null)
                    {
                        if (item.listener.OnTouchEvent(ts) == true)
                        {
                            break;
                        }
                    }
                }
            }

            // If the button goes up and down within one frame, listeners get Ended first and then
            // Began, and Moved is skipped because GetMouseButtonDown is true.
            if (Input.GetMouseButtonDown(0))
            {
                Touch[] ts = new Touch[1];
                ts[0] = new Touch();
                ts[0].phase = TouchPhase.Began;
                ts[0].position = new Vector2
                {
                    x = Input.mousePosition.x,
                    y = Input.mousePosition.y
                };

                // Uses the same snapshot-and-stop dispatch for the press.
                ListState[] array = mList.ToArray();
                foreach (var item in array)
                {
                    if (item != null && item.listener != null)
                    {
                        if (item.listener.OnTouchEvent(ts) == true)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }
}
