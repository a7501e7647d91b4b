/*
 * Names three exception codes, 1 to 3, and leaves 0 without a member.
 */
namespace jce
{

public enum INTENTION_RECOGNITION_EXCEPTION_VALUE
{
    NO_UNDERSTAND = 1,
    LONG_TIME_NO_SPEAKING = 2,
    SERVER_EXC = 3,
};

}
