/*
 * Names fourteen weather codes with consecutive values 1 to 14, so a default-initialised value of
 * 0 matches no weather.
 */
namespace jce
{

public enum WEA_VALUE
{
    CLEAR = 1,
    PARTLY_CLOUDY = 2,
    CLOUDY_DAY = 3,
    LIGHT_RAIN = 4,
    HEAVY_RAIN = 5,
    SNOW = 6,
    HEAVY_SNOW = 7,
    DUST = 8,
    HIGH_TEMPERATURE = 9,
    TYPHOON = 10,
    MILD_CONTAMINATION = 11,
    MODERATELY_POLLUTION = 12,
    SEVERE_POLLUTION = 13,
    HEAVY_POLLUTION = 14,
};

}
