/*
 * Row mapping one attach point to the object hung on it, for each bot and uId.
 */
using UnityEngine;

[DbTable("avataraccessoriesinfos")]
public class CurrentAvatarAccessoriesInfo {
	public int botId;
	public string accessoriesPoint;// 挂点名
	public string accessoriesName;//挂点挂的物体名
	public string uId;

}
