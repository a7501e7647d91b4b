/*
 * Row recording the animation state name currently shown for a bot and uId, with a log-friendly
 * ToString.
 */
using UnityEngine;

[DbTable("curranimstate")]
public class CurrentAnimationInfo{
	public int botId;//当前botId
	public string uId;//当前uId
	public string animName;//动画state名字

	public override string ToString ()
	{
		return "CurrentAnimationInfo:{botId:" + botId + ", uId" + uId + ", animName:" + animName;
	}
}
