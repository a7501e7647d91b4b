/*
 * Names two setting tip codes, 1 and 2, and leaves the default 0 unnamed.
 */
namespace jce
{

public enum SETTING_TIP_VALUE
{
    SETTING_WALLPAPER = 1,
    SETTING_LOCK_SCREEN = 2,
};

}
