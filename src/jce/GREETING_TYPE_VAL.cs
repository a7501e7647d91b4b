/*
 * Names a single greeting type with value 1; any other integer cast to this enum still compiles
 * but has no name.
 */
namespace jce
{

public enum GREETING_TYPE_VAL
{
    GREETING_TYPE_DAILY = 1,
};

}
