/*
 * Names five phone status codes, 1 to 5, and leaves the default 0 unnamed.
 */
namespace jce
{

public enum PHONE_STATUS_VALUE
{
    NO_CONNECTED = 1,
    BEING_CONNECTING = 2,
    NO_POWER = 3,
    BEING_CHARGING = 4,
    CONSUME_TRAFFIC = 5,
};

}
