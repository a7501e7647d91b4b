using System;

/// <summary>
/// Sends the host's media control commands to the backend (UniSendActionRequest, cmd 4004); the
/// answer goes back to the host through PelneTroBridge.HandleMediaMsg. Sending belongs to a
/// later issue.
/// </summary>
public class ActionJceManager
{
    private static readonly object s_lock = new object();
    private static ActionJceManager s_instance;

    private ActionJceManager()
    {
    }

    public static ActionJceManager GetIntance()
    {
        lock (s_lock)
        {
            if (s_instance == null)
            {
                s_instance = new ActionJceManager();
            }
            return s_instance;
        }
    }

    public void SendRequest(int controlType, byte[] data)
    {
        throw new NotImplementedException();
    }
}
