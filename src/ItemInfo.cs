/*
 * Row for one catalogue item, holding its type, display data, score, needed intimacy and
 * adaptation strings. CompareTo orders items by the order field, which is tied to the column
 * sortOrder.
 */
using System;
using UnityEngine;

[DbTable("item")]
public class ItemInfo : IComparable<ItemInfo>
{
	public int    itemId;
	/// <summary>
	/// Holds a number as text; UInfo parses it with int.TryParse to match it against
	/// UniConfig.ITEM_TYPE.
	/// </summary>
	public string type;
    public string typeName;
	public string subType;
    public string subTypeName;
	public string name;
	public string description;
    public UniConfig.Platform platform;
    public string adaptBotId;
	public bool    isNew;
	public bool    isTop;
	public bool    isVisible;
	public int     score;
	[ColumnName("sortOrder")]
	public int     order;
	public int needIntimacy;
	public string adaptSceneIds;
	public string adaptEffectIds;
	public string abilityId;
	public int belongToBotId;

    /// <summary>
    /// subType, description and platform are not printed.
    /// </summary>
    public override string ToString()
    {
        return "belongToBotId-->" + belongToBotId + ", itemId->" + itemId + ", type->" + type +
				", typeName->" + typeName + ", subTypeName->" + subTypeName + ", name->" + name + ", isNew->" + isNew + ", isTop->" + isTop + ", isVisible->" + isVisible + ", score->" + score + ", order-->" + order +
				", needIntimacy-->" + needIntimacy + ", adaptSceneIds-->" + adaptSceneIds + ", adaptEffectIds-->" + adaptEffectIds
				+ ", abilityId-->" + abilityId + ", adaptBotId--->" + adaptBotId;
    }

	/// <summary>
	/// Returns 0 for equal orders; sort order between them is not
	/// stable.
	/// </summary>
	public int CompareTo (ItemInfo other)
	{
		// For example, order 3 against 5 gives -1, 5 against 3 gives 1, and 4 against 4 gives 0. A
		// null other throws when other.order is read.
		if (order > other.order) 
		{
			return 1;
		} 
		else 
		{
			return order < other.order ? -1 : 0;
		}
	}
}
