/*
 * Holds one row tagged DbTable("abilityredpoint") that pairs an ability id with a bot id and a
 * uId, and has a readable ToString.
 */
using UnityEngine;

[DbTable("abilityredpoint")]
public class AbilityRedPointInfo{

	public int 			abilityId;
	public int 			botId;
	public string 		uId;

	public override string ToString ()
	{
		return "AbilityRedPointInfo()---> abilityId = " + abilityId + ", botId = " + botId + ", uId = " + uId;
	}
}
