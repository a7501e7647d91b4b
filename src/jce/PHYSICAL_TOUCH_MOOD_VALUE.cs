/*
 * Names moods 0 to 5 with NONE_MOOD as the default, and XLua's LuaCallCSharp attribute makes the
 * enum reachable from Lua scripts.
 */
using XLua;
namespace jce
{

[LuaCallCSharp(XLua.GenFlag.No)]
public enum PHYSICAL_TOUCH_MOOD_VALUE
{
    NONE_MOOD = 0,
    HAPPY = 1,
    ANGRY = 2,
    SAD = 3,
    LOST = 4,
    NORMAL = 5,
};

}
