/*
 * Names three type codes, 1 to 3; a zero-initialised field of this enum holds no named member.
 */
namespace jce
{

public enum FES_SPE_TYPE_VAL
{
    SECOND_ELEMENT = 1,
    ACQUAINTANCE = 2,
    BIRTHDAY = 3,
};

}
