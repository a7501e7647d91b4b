/*
 * Plain data holder for one ability's settings, with a ToString that joins every field into one
 * line for logging.
 */
using UnityEngine;

public class AbilitySettingInfo {

	public int 			id;
	public string 		name;
	public string 		condition;
	public string 		url;
	public string 		applyRole;
	public bool			showNew;
	public int			sortId;
	public string       desc;
	public string       detaillUrl;

	public override string ToString ()
	{
		// Fields appear in declaration order, and null strings print as empty because string
		// concatenation treats null as an empty string.
		return "id: " + id + ", name: " + name + ", condition: " + condition + ", url" + url +
			", applyRole: " + applyRole + ", showNew: " + showNew + ", sortId: " + sortId + 
			", desc: " + desc + ", detailUrl: " + detaillUrl;
	}
}
