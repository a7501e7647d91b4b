/*
 * Names twelve festival codes with fixed integers 1 through 12, so a default-initialised value of
 * 0 matches no member.
 */
namespace jce
{

public enum FES_SPE_FESTIVAL_VAL
{
    GROUP_BARBECUE = 1,
    CAT_DAY = 2,
    EARS_DAY = 3,
    BROTHER_DAY = 4,
    HATSUNE_FUTURE_DAY = 5,
    BROTHER_DAY2 = 6,
    FAT_TIMES_DAY = 7,
    SISTER_DAY = 8,
    GERMINATION = 9,
    LOLITA_FESTIVAL = 10,
    ABSOLUTE_FIELD_DAY = 11,
    SISTER_DAY2 = 12,
};

}
