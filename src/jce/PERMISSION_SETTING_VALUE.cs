/*
 * Names four permission setting codes, 1 to 4, and leaves the default 0 unnamed.
 */
namespace jce
{

public enum PERMISSION_SETTING_VALUE
{
    STORAGING = 1,
    RECORDING = 2,
    LOCATIONG = 3,
    STATE = 4,
};

}
