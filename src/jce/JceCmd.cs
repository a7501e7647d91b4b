/*
 * Maps command names to explicit integer codes that are not contiguous, since 4001 and everything
 * between 4008 and 5108 have no name, so a range check cannot test membership.
 */
namespace jce
{

public enum JceCmd
{
    UniSendMsg = 4000,
    UniAvataResource = 4002,
    UniGetNextMsg = 4003,
    UniSendAction = 4004,
    AvataUserLogin = 4005,
    AvataBuyProp = 4006,
    AvataUseProp = 4007,
    GetAvataUserInfo = 4008,
    ReportTaskAction = 5108,
    SetAvataUserInfo = 5110,
};

}
