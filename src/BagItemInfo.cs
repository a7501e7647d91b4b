/*
 * One inventory entry holding an item id, count and score. It resolves to its full ItemInfo
 * through the item cache, by bot id.
 */
using System.Collections.Generic;

public class BagItemInfo
{
	public int itemId;
	public int	count;
	public long score;
	public string name;
	public List<int>   adaptBotIds;
	public BagItemInfo()
	{

	}

	/// <summary>
	/// Looks up the item under the current user's bot id from the data center, so the same itemId
	/// can resolve differently per bot. UInfo's callers skip a null result.
	/// </summary>
	public ItemInfo GetItemInfo()
	{
		UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
		ItemInfo info = ItemInfoCacheUtils.GetInstance().GetItemInfoById(uInfo.GetBotId(), itemId);
		return info;
	}

	public ItemInfo GetItemInfoByBotId(int botId)
	{
		ItemInfo info = ItemInfoCacheUtils.GetInstance().GetItemInfoById(botId, itemId);
		return info;
	}

	/// <summary>
	/// Every id gets a trailing comma, so ids [3, 5] give "3,5,". A null adaptBotIds throws at the
	/// foreach.
	/// </summary>
	private string GetIds()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder ();
		foreach (var id in adaptBotIds) 
		{
			sb.Append (id + ",");
		}
		return sb.ToString ();
	}

	public override string ToString ()
	{
		return "BagItemInfoToString()--->itemId: " + itemId + ", name: " + 
			name + ", count: " + count + ", score: " + score;
	}
}
