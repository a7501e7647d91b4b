/// <summary>
/// Keys and values of a touch SACondition. The keys are the ones TTSSpeechCacheManager matches
/// against a speech strategy (1 type, 2 part, 4 customSex, 5 mood, 6 priority / sequence); the
/// values are the ones the other touch conditions use (type 2 = touch feedback, 4 -> 3, 5 -> 0).
/// </summary>
public static class SAConstants
{
    public enum CONDITION_KEYS
    {
        CONVERSATION_STATE = 1,
        INTERACTION = 2,
        GESTURE = 4,
        VOICE = 5,
        REPEAT_TOUCH = 6
    }

    public enum CONDITION_VALUES
    {
        NO_VOICE = 0,
        CONVERSATION_TOUCH = 2,
        GESTURE_TAP = 3
    }
}
