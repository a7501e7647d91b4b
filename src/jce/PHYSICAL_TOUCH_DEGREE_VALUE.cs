/*
 * Names touch degrees 0 to 3 in ascending order, so the default value is TOUCH_DEGREE_NONE and
 * numeric comparison follows that order.
 */
namespace jce
{

public enum PHYSICAL_TOUCH_DEGREE_VALUE
{
    TOUCH_DEGREE_NONE = 0,
    TOUCH_DEGREE_LOW = 1,
    TOUCH_DEGREE_MIDDLE = 2,
    TOUCH_DEGREE_HIGH = 3,
};

}
