/*
 * Names platform codes 0 to 2, so a default-initialised value is PLATROM_BOTH.
 */
namespace jce
{

public enum PLATFORM_VAL
{
    PLATROM_BOTH = 0,
    PLATROM_ANDROID = 1,
    PLATROM_IOS = 2,
};

}
