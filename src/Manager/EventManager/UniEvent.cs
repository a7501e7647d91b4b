namespace Manager.EventManager
{
    /// <summary>
    /// Base of the typed events that UniEventManager delivers to the listeners of their type.
    /// </summary>
    public class UniEvent
    {
        /// <summary>
        /// The EventDispatcher event name of an app pause (the same value as CustomEvent.ON_APP_PAUSE).
        /// </summary>
        public const string On_APP_PAUSE = CustomEvent.ON_APP_PAUSE;
    }
}
