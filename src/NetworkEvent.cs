/// <summary>
/// Event with an id and three network-state constants.
/// </summary>
public class NetworkEvent : Manager.EventManager.UniEvent
{
    public int eventId = -1;


    public const int NETWORK_WIFI = 0;
    public const int NETWORK_4G = 1;
    public const int NETWORK_NONE = 2;
}
