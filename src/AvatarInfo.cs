/*
 * Collects what is needed to dress one avatar: its suit, rig, actions, effects and accessories,
 * mostly in maps keyed by string. After construction every collection and avatarRigInfo is
 * non-null, while defaultSuitInfo stays null until it is assigned. Accessories are tracked in two
 * maps under the same joint key. One map holds the attached GameObjects and the other holds a name
 * for each joint. The second AddAccessories overload fills only the name map.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarInfo
{
	public const int AVATAR_TYPE_CP        = 0;
	public const int AVATAR_TYPE_CUSTOM = 1;
	public  AvatarSuitInfo                       defaultSuitInfo;
	/// <summary>
	/// Stays -1 until a version is assigned.
	/// </summary>
	public                                      int avcVersion = -1;
	public int  								avaType = -1;//装扮类型，cp,自定义装扮
	public int                                  botId = -1;
	/// <summary>
	/// Defaults to the string "0" rather than null.
	/// </summary>
	public string                               uId = "0";
	private DictionaryExtension<string, GameObject> avatarAccessories;
	private DictionaryExtension<string, string>     accessoriesNames;
	public  DictionaryExtension<string, SuitInfo>   avatarSuitInfos;
    public  RigInfo                                 avatarRigInfo;
    public DictionaryExtension<string, ActionInfo> avatarActionInfos;
	public List<EffectInfo>                         effectInfos = new List<EffectInfo>();
	public DictionaryExtension<string, AccessoriesInfo> avatarAccessoriesInfo;
	public Dictionary<string,List<ActionInfo>>      avatarActionDic;
	public string               suitName = string.Empty;
	public string               suitNameAlias = string.Empty;
	public string               suitNameFile = string.Empty;
	public string               rigName = string.Empty;
    public AvatarInfo()
	{
		avatarAccessories = new DictionaryExtension<string, GameObject>();
		accessoriesNames = new DictionaryExtension<string, string>();
		avatarSuitInfos = new DictionaryExtension<string, SuitInfo>();
		avatarActionInfos = new DictionaryExtension<string, ActionInfo>();
		avatarActionDic = new Dictionary<string,List<ActionInfo>>();
		avatarAccessoriesInfo = new DictionaryExtension<string, AccessoriesInfo>();
		avatarRigInfo = new RigInfo();
	}
	/// <summary>
	/// A null joint is ignored. Otherwise the joint is stored under name, and its GameObject name
	/// goes into accessoriesNames under the same key.
	/// </summary>
	public void AddAccessories(string name, GameObject joint)
	{
		if (null != joint)
		{
			avatarAccessories.Add(name, joint);
			accessoriesNames.Add(name, joint.name);
		}
	}
	/// <summary>
	/// Fills only the name map, so after this call GetAccessoriesNames has an entry for jointName
	/// and GetAccessoriesObjs does not.
	/// </summary>
	public void AddAccessories(string jointName, string resName)
	{
		accessoriesNames.Add(jointName, resName);
	}
	/// <summary>
	/// Exposes the joint-to-GameObject map that only the first AddAccessories overload fills.
	/// </summary>
	public Dictionary<string, GameObject> GetAccessoriesObjs()
	{
		return avatarAccessories;
	}
	public Dictionary<string, string> GetAccessoriesNames()
	{
		return accessoriesNames;
	}
}
