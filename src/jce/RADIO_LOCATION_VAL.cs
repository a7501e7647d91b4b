/*
 * Names three position codes, 1 to 3, and leaves the default 0 unnamed.
 */
namespace jce
{

public enum RADIO_LOCATION_VAL
{
    RADIO_BEGINNING = 1,
    RADIO_MIDDLE = 2,
    RADIO_END = 3,
};

}
