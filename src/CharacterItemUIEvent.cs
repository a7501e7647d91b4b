public class CharacterItemUIEvent : Manager.EventManager.UniEvent
{
    public const int ON_RES_PROGRESS = 0;
    public const int ON_RES_COMPLETE = 1;
    public const int ON_CHARACTER_COMPLETE = 2;
    /// <summary>
    /// Stays -1 until a sender picks one of the ON_ constants above; args carries that event's
    /// payload.
    /// </summary>
    public int eventId = -1;
    public object[] args = null;
}
