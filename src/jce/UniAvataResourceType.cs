/*
 * Names four resource type codes, 1 to 4, and leaves the default 0 unnamed.
 */
namespace jce
{

public enum UniAvataResourceType
{
    UAVATA_RESOURCE_TYPE_BOT = 1,
    UAVATA_RESOURCE_TYPE_SCENE = 2,
    UAVATA_RESOURCE_TYPE_UI = 3,
    UAVATA_RESOURCE_TYPE_PROPS = 4,
};

}
