/// <summary>
/// ResInfo.resLocalState: 0 while the zip is saved and being unpacked, 1 once unpacked.
/// </summary>
public enum UniAvataResLocalState
{
    UAVATA_RESLOCALSTATE_DOING = 0,
    UAVATA_RESLOCALSTATE_SUCC = 1
}
