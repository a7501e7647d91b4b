/*
 * Names eleven condition kinds with consecutive values 1 to 11, leaves 0 unnamed, and XLua's
 * LuaCallCSharp attribute makes the enum reachable from Lua scripts.
 */
using XLua;
namespace jce
{

[LuaCallCSharp(XLua.GenFlag.No)]
public enum UA_SPE_COND_TYPE
{
    COND_TYPE = 1,
    COND_SUBTYPE = 2,
    COND_PLATFORM = 3,
    COND_UGENDER = 4,
    COND_AMOOD = 5,
    COND_SEQUENCE = 6,
    COND_TIME = 7,
    COND_DATE = 8,
    COND_WEEK = 9,
    COND_DEGREE = 10,
    COND_ULEVEL = 11,
};

}
