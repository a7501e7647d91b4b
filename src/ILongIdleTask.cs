using XLua;

/// <summary>
/// The Lua global "LongIdleTask": starts the long-idle timer (time as given by the speech
/// message's waitTime) and stops it.
/// </summary>
[CSharpCallLua]
public interface ILongIdleTask
{
    void Start(int time);

    void Stop();
}
