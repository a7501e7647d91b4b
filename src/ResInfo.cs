/// <summary>
/// One downloadable resource package for a bot and version, with its url, local state, zip and file
/// paths, MD5 string and size.
/// </summary>
[DbTable("resinfos")]
public class ResInfo
{
	public int botId;
	public int avcVersion;
	public int resType;
	public int resVersion;
	public string resUrl;
	/// <summary>
	/// Compared by BotResInfos against its STATE_RES_ constants: -1 none, 0 downloaded, 1 unzipped.
	/// </summary>
	public int resLocalState;
	[ColumnName("zipFileLocate")]
	public string zipFilePath;
	public string filePath;
	public string zipFileMD5;
	public long zipFileSize;

	public override string ToString ()
	{
		return "ResInfo:botId:" + botId + ",avcVersion:" + avcVersion + ",resType:" + resType +
			",resVersion:" + resVersion + ",resUrl:" + resUrl + ",resLocalState:" + resLocalState +
			",zipFilePath:" + zipFilePath + ",filePath:" + filePath + ",zipFileMD5:" + zipFileMD5 +
			",zipFileSize:" + zipFileSize;
	}
}
