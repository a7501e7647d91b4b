/*
 * Names eight body part codes, 1 to 8, and leaves the default 0 unnamed.
 */
namespace jce
{

public enum PHYSICAL_TOUCH_PART_VALUE
{
    HAIR = 1,
    HEAD = 2,
    CHEST = 3,
    WAIST = 4,
    SKIRT = 5,
    HAND = 6,
    LEG = 7,
    FOOT = 8,
};

}
