/*
 * Names three radio type codes, 1 to 3, and leaves the default 0 unnamed.
 */
namespace jce
{

public enum RADIO_SPE_TYPE_VAL
{
    ANIME_NEWS_RADIO = 1,
    LOVE_SONG_RADIO = 2,
    SONG_RANK_LIST_RADIO = 3,
};

}
