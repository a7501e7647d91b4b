-- lua_demo: the values LuaTestManager.ExecLuaFunction1 reads back from Lua: plain globals, a
-- table read as LuaCshapData.Table / Dictionary / LuaTable / ITableNew, a list, and functions
-- read as delegates and as a LuaFunction with two results. The globals "string" and "table" are
-- the names the C# side reads, so they hide the Lua libraries of those names after this runs.

number = 100
string = "hello lua"
boolean = true

table = {
    f1 = 1,
    f2 = 2,
}

function table:add(num1, num2)
    return num1 + num2
end

table2 = { 1, 2, 3 }

function action0()
    print("action0 called")
end

function get_action0()
    return action0
end

function action2(a, b)
    return a + b, { f1 = a, f2 = b }
end
