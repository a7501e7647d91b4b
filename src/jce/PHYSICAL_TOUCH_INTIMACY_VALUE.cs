/*
 * Names intimacy levels 0 to 3 in ascending order, so the default value is NONE_INTIMACY.
 */
namespace jce
{

public enum PHYSICAL_TOUCH_INTIMACY_VALUE
{
    NONE_INTIMACY = 0,
    STRANGE = 1,
    FAMILIA = 2,
    CLOSE = 3,
};

}
