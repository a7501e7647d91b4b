/*
 * Holds task conditions keyed by condition type, seeded with the idle mood and with zero for city
 * selection and teaching.
 */
using XLua;

[LuaCallCSharp]
public class SACondition
{
    public DictionaryExtension<int, int> condMap = new DictionaryExtension<int, int>();
    public SACondition() {
        condMap.Add((int)UniConfig.COND_TYPE.COND_TYPE_MOODVALUE, (int)UniConfig.COND_MOOD_TYPE.COND_MOOD_IDLE);
        condMap.Add((int)UniConfig.COND_TYPE.COND_TYPE_SELECT_CITY, 0);
        condMap.Add((int)UniConfig.COND_TYPE.COND_TYPE_TEACH, 0);
    }
}
