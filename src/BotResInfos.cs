/*
 * Per-bot record of resource package state: the bot id, version and maxCount, plus Ignore-marked
 * runtime data that maps int keys to ResInfo entries. IsFullRes reports whether every entry has
 * reached the unzipped state.
 */
using System;
using System.Collections.Generic;
using jce;
[DbTable("avcfginfo")]
public class BotResInfos
{
    [Ignore]
    public bool isLocalCached = false;
	public int botId;
	[ColumnName("avcfgVersion")]
	public int avcVersion;
	public int maxCount;
	[Ignore]
	public bool isBroken;
	[Ignore]
	public Dictionary<int, ResInfo> infos;
	[Ignore]
	public BotAvaConf               botConf;
	//资源下载状态
	[Ignore]
	public const int                STATE_RES_NONE = -1;
	[Ignore]
	public const int                STATE_RES_DOWNLOADED = 0;
	[Ignore]
	public const int                STATE_RES_UNZIPPED = 1;

	public BotResInfos()
	{
		infos = new Dictionary<int, ResInfo>();
	}
	/// <summary>
	/// An empty map counts as not full. Otherwise each resLocalState must equal STATE_RES_UNZIPPED
	/// (1), so one entry at 0 (downloaded) or -1 makes the result false.
	/// </summary>
	public bool IsFullRes()
	{
		if (infos.Count == 0)
		{
			return false;
		}
		foreach (var resInfo in infos.Values)
		{
			if (Convert.ToInt32(resInfo.resLocalState) == STATE_RES_UNZIPPED)
			{
				continue;
			}
			return false;
		}
		return true;
	}

	public override string ToString ()
	{
		string resInfoString = string.Empty;
		foreach(KeyValuePair<int, ResInfo> keyValuePair in infos)
		{
			// KeyValuePair.ToString gives "[key, value]", with ResInfo's own ToString as the
			// value, one pair per line.
			resInfoString += keyValuePair.ToString() + "\n";
		}
		return resInfoString;
	}
}
