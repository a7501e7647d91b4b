/*
 * Names three subtype codes with explicit values 1 to 3, so reordering the members leaves each
 * number unchanged.
 */
namespace jce
{

public enum FUNC_SPE_SUBTYPE_VALs
{
    FUNC_BEGIN = 1,
    FUNC_END = 2,
    FUNC_NONEED = 3,
};

}
