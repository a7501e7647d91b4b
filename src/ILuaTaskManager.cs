using XLua;

/// <summary>
/// The Lua global "TaskManager".
/// </summary>
[CSharpCallLua]
public interface ILuaTaskManager
{
    void SubmitTask(object task);
}
