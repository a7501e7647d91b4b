using XLua;

/// <summary>
/// A Lua table read as an interface (LuaTestManager's sample "table").
/// </summary>
[CSharpCallLua]
public interface ITableNew
{
    int f1 { get; }

    int f2 { get; }

    int add(int num1, int num2);
}
