/*
 * Holds user-level state: uId, bot id, scene and effect ids, score, intimacy, fuDai counts and the
 * bag. The bag is kept twice, as a map by itemId and as a list. SetBagItemInfo keeps one entry per
 * item in both and dispatches on_update_single_item. The type filters resolve each bag entry to
 * its ItemInfo through BagItemInfo.GetItemInfo and compare the parsed type string with a
 * UniConfig.ITEM_TYPE. The setters for uId, bot id, scene id and effect id take locks, but the
 * getters read without locking.
 */
using System.Collections.Generic;
using Manager;
using jce;
using UnityEngine;

public class UInfo 
{
	/// <summary>
	/// "NAN" and -1 are the values before SetUid and SetBotId are first called.
	/// </summary>
	private string uId = "NAN";
	private int botId = -1;
	private object lockUid = new object();
	/// <summary>
	/// Also guards the scene id and effect id setters, so those three setters exclude one another.
	/// </summary>
	private object lockBotId = new object();
	/// <summary>
	/// Both bag collections hold the same BagItemInfo objects. The list's order follows the latest
	/// update for each item.
	/// </summary>
	private Dictionary<int, BagItemInfo>      m_bagDic  = new Dictionary<int, BagItemInfo>();
	private List<BagItemInfo>                 m_bagList = new List<BagItemInfo>();
	private string                            m_sceneId;
	private string                            m_effectId;
	private const string TAG = "obralin unity-->UInfo ";
	private long m_score;
	private int m_fuDaiCount;
	private int m_fuDaiTotalCount;
	private long m_intimacy;


	public UInfo()
	{
	}
	/// <summary>
	/// Stores both counts as given, with no check that count stays within totalCount.
	/// </summary>
	public void SetFuDaiCount(int count, int totalCount)
	{
		m_fuDaiCount = count;
		m_fuDaiTotalCount = totalCount;
	}
	public int GetFuDaiCount()
	{
		return m_fuDaiCount;
	}
	public int GetFuDaiTotalCount()
	{

		return m_fuDaiTotalCount;
	}

	public void SetScore(long score)
	{
		m_score = score;
	}

	public long GetScore()
	{
		return m_score;
	}

	public void SetIntimacy(long intimacy)
	{
		m_intimacy = intimacy;
	}

	public long GetIntimacy()
	{
		return m_intimacy;
	}

	public void SetUid(string uid)
	{
		// Only the write is locked; GetUid reads the field without taking lockUid.
		lock(lockUid)
		{	
			this.uId = uid;
		}
	}
	public string GetUid()
	{
		return this.uId;
	}
	public void SetBotId(int botid)
	{
		lock(lockBotId)
		{
			this.botId = botid;
		}
	}
	public int GetBotId()
	{
		return this.botId;
	}
	public void SetSceneId(string sceneId)
	{
		lock(lockBotId)
		{
			m_sceneId = sceneId;
		}
	}
	public string GetSceneId()
	{
		return m_sceneId;
	}

	public void SetEffectId(string effectId)
	{
		lock(lockBotId)
		{
			m_effectId = effectId;
		}
	}
	public string GetEffectId()
	{
		return m_effectId;
	}


	public override string ToString ()
	{
		return "UInfo: botId: " + this.botId + "uId: " + this.uId + "sceneId: " + m_sceneId + "effectId: " + m_effectId;
	}

	public void ClearBagItem()
	{
		// Clears both collections together so the map and list stay in step. No event is
		// dispatched.
		m_bagDic.Clear ();
		m_bagList.Clear ();
	}

	/// <summary>
	/// Replaces or adds bi in the map, then removes any list entry with the same itemId and appends
	/// bi, so an updated item moves to the end of the list. For example, list [7, 9] and an update
	/// for 7 gives [9, 7]. The event carries bi, read back from the map.
	/// </summary>
	public void SetBagItemInfo(BagItemInfo bi)
	{
		BagItemInfo info;
		if (m_bagDic.TryGetValue (bi.itemId, out info)) 
		{
			m_bagDic [bi.itemId] = bi;
		} 
		else
		{
			m_bagDic.Add (bi.itemId, bi);
		}
		if (HasItemForList (bi.itemId)) 
		{
			RemoveItem (bi.itemId);
		}

		m_bagList.Add (bi);

		EventDispatcher.Instance.Dispatch<BagItemInfo> ("on_update_single_item", m_bagDic[bi.itemId]);
	}

	/// <summary>
	/// Returns the internal map itself, so changes made through it skip the list and the event.
	/// </summary>
	public Dictionary<int,BagItemInfo> GetBagItemInfo()
	{
		return m_bagDic;
	}

	/// <summary>
	/// Skips entries with a count of 0 or less and entries whose ItemInfo is missing. An unparsable
	/// type string is logged and skipped. The result is a new map, but its values are the bag's own
	/// BagItemInfo objects.
	/// </summary>
	public Dictionary<int, BagItemInfo> GetBagItemInfoByType(UniConfig.ITEM_TYPE type)
	{
		Dictionary<int, BagItemInfo> itemDic = new Dictionary<int, BagItemInfo> ();
		foreach (var item in m_bagDic) 
		{
			if (item.Value.count <= 0) 
			{
				continue; 
			}

			var itemInfo = item.Value.GetItemInfo();
			if (null == itemInfo) 
			{
				continue;
			}
			int itemType = 0;
			if (int.TryParse (itemInfo.type, out itemType)) 
			{
				if (itemType == (int)type) 
				{
					itemDic [item.Key] = item.Value;
				}
			} 
			else 
			{
				LogUtils.e (TAG, " no such item type-->" + itemInfo.type);
			}
		}
		return itemDic;
	}

	/// <summary>
	/// True only when the item is present with a positive count, so an entry with count 0 counts as
	/// absent.
	/// </summary>
	public bool HasItem(int itemId)
	{
		BagItemInfo info;
		if (m_bagDic.TryGetValue (itemId, out info)) 
		{
			if (info.count > 0) 
			{
				return true;
			} 
			else 
			{
				return false;
			}
		} 
		else 
		{
			return false;
		}
	}

	/// <summary>
	/// Returns the internal list itself rather than a copy.
	/// </summary>
	public List<BagItemInfo> GetBagItemInfoList()
	{
		return m_bagList;
	}

	private bool HasItemForList (int itemId)
	{
		for (int i = 0; i < m_bagList.Count; i++) 
		{
			BagItemInfo info = m_bagList [i];
			if (info.itemId == itemId) 
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes only the first match. Within this class, SetBagItemInfo keeps at most one list entry
	/// per itemId.
	/// </summary>
	private void RemoveItem (int itemId)
	{
		BagItemInfo info = null;
		for (int i = 0; i < m_bagList.Count; i++) 
		{
			BagItemInfo data = m_bagList [i];
			if (data.itemId == itemId) 
			{
				info = data;
				break;
			}
		}
		if (info != null) 
		{
			m_bagList.Remove (info);
		}
	}

	/// <summary>
	/// Unlike GetBagItemInfoByType, this keeps entries with a count of 0 or less and follows list
	/// order. It drops unparsable types without logging and logs each match at debug level.
	/// </summary>
	public List<BagItemInfo> GetBagItemInfoListByType(UniConfig.ITEM_TYPE type)
	{
		List<BagItemInfo> list = new List<BagItemInfo> ();
		for (int i = 0; i < m_bagList.Count; i++) 
		{
			ItemInfo item = m_bagList [i].GetItemInfo ();
			if (null == item) 
			{
				continue;
			}
			int itemType = 0;
			if (int.TryParse (item.type, out itemType)) 
			{
				if (itemType == (int)type) 
				{
					list.Add (m_bagList [i]);
					LogUtils.d (TAG, "==GetBagItemInfoListByType==>" + item.name);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// True only when the current bot id equals UniConfig.BOTID_UKYO or UniConfig.BOTID_NAKORURU.
	/// </summary>
	public bool IsLive2D()
	{
		if (GetBotId() == UniConfig.BOTID_UKYO || GetBotId() == UniConfig.BOTID_NAKORURU)
		{
			return true;
		}
		return false;
	}
}
