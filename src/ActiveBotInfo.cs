/*
 * Row tagged DbTable("activebot") that holds a bot id and uId pair.
 */
using UnityEngine;

[DbTable("activebot")]
public class ActiveBotInfo{
	public int botId;
	public string uId;
}
