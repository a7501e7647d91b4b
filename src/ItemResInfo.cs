/*
 * Wraps a list of ItemInfo, created empty.
 */
using System.Collections.Generic;

public class ItemResInfo
{
	public List<ItemInfo> itemInfos = new List<ItemInfo>();
}
