/*
 * Listeners are stored per event type as pairs of the caller's delegate and a wrapper that casts
 * the event back to that type. Raise finds the pairs by the event's exact runtime type, copies
 * them under the lock and calls the wrappers outside it. One static lock guards both the singleton
 * and the listener table.
 */
using System;
using System.Collections.Generic;

namespace Manager.EventManager
{
    /// <summary>
    /// Typed event bus: Raise hands an event to every listener registered for the event's runtime
    /// type, in the order they were added. Safe to use from any thread; listeners run on the
    /// raising thread and may remove themselves while being called.
    /// </summary>
    public class UniEventManager
    {
        private const string TAG = "UniEventManager";

        /// <summary>
        /// Shared by Instance and by every listener-table access, so creation and registration
        /// never interleave.
        /// </summary>
        private static readonly object s_lock = new object();
        private static UniEventManager s_instance;

        /// <summary>
        /// The key keeps the caller's original delegate so RemoveListener can find it; the value is
        /// the wrapper Raise actually calls.
        /// </summary>
        private readonly Dictionary<Type, List<KeyValuePair<Delegate, Action<UniEvent>>>> m_listeners =
            new Dictionary<Type, List<KeyValuePair<Delegate, Action<UniEvent>>>>();

        public static UniEventManager Instance
        {
            get
            {
                lock (s_lock)
                {
                    if (s_instance == null)
                    {
                        s_instance = new UniEventManager();
                    }
                    return s_instance;
                }
            }
        }

        public void AddListener<T>(Action<T> listener) where T : UniEvent
        {
            lock (s_lock)
            {
                List<KeyValuePair<Delegate, Action<UniEvent>>> list;
                // Lists are created on first use and never removed, even when emptied; Raise
                // treats an empty list like a missing one.
                if (!m_listeners.TryGetValue(typeof(T), out list))
                {
                    list = new List<KeyValuePair<Delegate, Action<UniEvent>>>();
                    m_listeners[typeof(T)] = list;
                }
                // No duplicate check: adding the same listener twice makes each Raise call it
                // twice.
                list.Add(new KeyValuePair<Delegate, Action<UniEvent>>(listener, e => listener((T)e)));
            }
        }

        /// <summary>
        /// Removes the first registration of this listener for T.
        /// </summary>
        public void RemoveListener<T>(Action<T> listener) where T : UniEvent
        {
            lock (s_lock)
            {
                List<KeyValuePair<Delegate, Action<UniEvent>>> list;
                if (!m_listeners.TryGetValue(typeof(T), out list))
                {
                    return;
                }
                // Matched with Delegate.Equals against the stored original, not the wrapper, so
                // pass the same delegate that was given to AddListener.
                int index = list.FindIndex(p => p.Key.Equals(listener));
                if (index >= 0)
                {
                    list.RemoveAt(index);
                }
            }
        }

        public void Raise(UniEvent e)
        {
            if (e == null)
            {
                return;
            }
            List<KeyValuePair<Delegate, Action<UniEvent>>> snapshot;
            lock (s_lock)
            {
                List<KeyValuePair<Delegate, Action<UniEvent>>> list;
                // Lookup uses the exact runtime type, so a listener registered for a base event
                // type is not called for a subclass.
                if (!m_listeners.TryGetValue(e.GetType(), out list) || list.Count == 0)
                {
                    return;
                }
                // The copy lets listeners add or remove listeners without the lock being held;
                // such changes take effect from the next Raise, and a listener removed mid-raise
                // is still called this time.
                snapshot = new List<KeyValuePair<Delegate, Action<UniEvent>>>(list);
            }
            foreach (KeyValuePair<Delegate, Action<UniEvent>> item in snapshot)
            {
                try
                {
                    // A throwing listener is logged and the remaining listeners still run.
                    item.Value(e);
                }
                catch (Exception ex)
                {
                    LogUtils.e(TAG, ex.ToString());
                }
            }
        }
    }
}
