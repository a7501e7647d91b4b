/*
 * Names six function codes, 1 to 6, and leaves the default 0 unnamed.
 */
namespace jce
{

public enum REM_SPE_FUN_VAL
{
    SLEEP_EARLY = 1,
    EYE_PROTECTION = 2,
    WITH_UMBRELLA = 3,
    DRESSING = 4,
    MASKS = 5,
    GOOD_WEATHER = 6,
};

}
