/*
 * Row tagged curbotid that holds a bot id with its uId.
 */
using UnityEngine;

[DbTable("curbotid")]
public class CurrentBotInfo {
	public int botId;
	public string uId;
}
