/// <summary>
/// Settings for one bot: names, normal and locked urls, and an active flag.
/// </summary>
public class BotSettingInfo
{
	public int botId;
	public string url;
	public string urlLock;
	public string nickName;
	public string resName;
	public string detailUrl;
	public string detailUrlLock;
	public bool   isActive;
}
