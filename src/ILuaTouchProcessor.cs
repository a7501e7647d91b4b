using Manager.TouchManager;
using XLua;

/// <summary>
/// The Lua global "TouchManager": handles a touch on the model.
/// </summary>
[CSharpCallLua]
public interface ILuaTouchProcessor
{
    void ProcessEvent(TouchBodyEvent touchEvent);
}
