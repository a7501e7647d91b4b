/*
 * Row tagged avatarsuitinfos that records which suit and rig a bot and uId use. It starts with
 * botId -1, empty names and uId "0".
 */
using UnityEngine;

[DbTable("avatarsuitinfos")]
public class AvatarSuitInfo
{
    public int botId = -1;
    public string rigName = string.Empty;
    public string suitName = string.Empty;
	public string suitNameAlias = string.Empty;
	public string suitNameFile = string.Empty;
	public string uId = "0";

    public override string ToString()
    {
        return "suitNameAlias: " + suitNameAlias + ", suitName: " + suitName + ", suitNameFile: " + suitNameFile + ", rigName: " + rigName + ", uId: " + uId + ", botId = " + botId;
    }
}
