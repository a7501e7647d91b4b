/*
 * Describes one effect resource for a bot: its alias, name, file and effectVer. The action group
 * and action name fields are marked Ignore, unlike the rest.
 */
using Mono.Data.Sqlite;
using UnityEngine;

[DbTable("effect")]
public class EffectInfo
{

    public int botId;
	public string effectNameAlias;
	public string effectName;
	public string effectNameFile;
	[Ignore]
	public string actionGroupName;// 动作组名
	[Ignore]
	public string actionName;// 动作名
	public int effectVer;// 特效可能经历修改

	/// <summary>
	/// botId and effectVer are not included in this text.
	/// </summary>
	public override string ToString ()
	{
		return "effectNameAlias->" + effectNameAlias + ", effectName->" + effectName + ", effectNameFile->" + effectNameFile 
			+ ", actionGroupName->" + actionGroupName + ", actionName->" + actionName;
	} 
}
