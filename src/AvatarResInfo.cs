/*
 * Defines four table rows that describe a bot's avatar resources: accessories, rig, suits and
 * actions. Each row carries botId and avcVersion along with alias, name and file strings for its
 * resource.
 */
using Mono.Data.Sqlite;
using UnityEngine;

[DbTable("accessories")]
public class AccessoriesInfo{
	public int botId;
	public string accessoriesPoint;// 挂点名
	public string accessoriesNameAlias;
	public string accessoriesName;
	public string accessoriesNameFile;
	public int avcVersion;
	/// <summary>
	/// uId is the only field in this file marked Ignore.
	/// </summary>
	[Ignore]
	public string uId;
}
[DbTable("rig")]
public class RigInfo
{
	public int botId;
	public string rigNameAlias;
	public string rigName;
	public string rigNameFile;
	public int avcVersion;
}
[DbTable("suits")]
public class SuitInfo {
	public int botId;
	public string suitNameAlias;
	public string suitName;
	public string suitNameFile;
	/// <summary>
	/// Stored as an int rather than a bool, and printed as that number by ToString.
	/// </summary>
	public int isDefault;
	public int avcVersion;

    /// <summary>
    /// botId and avcVersion are left out of this text.
    /// </summary>
    public override string ToString()
    {
        return "suitNameAlias: " + suitNameAlias + ", suitName: " + suitName + ", suitNameFile: " + suitNameFile + ", isDefault: " + isDefault;
    }
}

[DbTable("actions")]
public class ActionInfo{
	public int botId;
	public string actionNameAlias;
	public string actionName;
	public string actionNameFile;
	public string cameraName;
	public int avcVersion;
	public string actionGroupName;//动作所在组名

	public override string ToString()
	{
		// Joins every field of the action, including its group name, into one log line.
		return "botId:" + botId + ", actionNameAlias: " + actionNameAlias + ", actionName: " + actionName + 
			", actionNameFile: " + actionNameFile + ", cameraName: " + cameraName + ", avcVersion:" + 
				avcVersion + ", actionGroupName: " + actionGroupName;
	}
}
