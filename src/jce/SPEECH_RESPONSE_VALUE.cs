/*
 * Names two speech response codes, 1 and 2, and leaves the default 0 unnamed.
 */
namespace jce
{

public enum SPEECH_RESPONSE_VALUE
{
    WAKEUP_IN_NORMAL = 1,
    WAKEUP_IN_NIGHT = 2,
};

}
