/*
 * Plain data holders for a speech-and-action entry: a type code, speech texts, actions, two
 * int-to-int maps and a time scope. Both constructors create empty collections so callers can add
 * items without null checks, but they leave the scope fields unset.
 */
using System.Collections.Generic;

public class BaseSAModel
{
	public int sType;
	public List<string> speechList;
	public List<string> actionList;
	public Dictionary<int, int> strategy;
	//播报顺序
	public Dictionary<int, int> asRelationship;
    //播报规则
	public jce.TimeScope timeScope;
	public string cardIcon;
	public string cardMsg;

	public BaseSAModel ()
	{
		speechList = new List<string> ();
		actionList = new List<string> ();
		strategy = new Dictionary<int, int> ();
		asRelationship = new Dictionary<int, int> ();
    }
}

public class BaseSAModel2
{
	public int sType;
	public List<string> speechList;
	public List<SelectedActionData> selectedActionList;
	public Dictionary<int, int> strategy;
	//播报顺序
	public Dictionary<int, int> asRelationship;
	//播报规则
	public ScopeData scope;

	public BaseSAModel2 ()
	{
		speechList = new List<string> ();
		selectedActionList = new List<SelectedActionData> ();
		strategy = new Dictionary<int, int> ();
		asRelationship = new Dictionary<int, int> ();
	}

	public bool IsTimeScopeExist() {
		bool result = false;
		// Reads scope directly, so scope and its weekdays list must be set before the call; any
		// begin date, any begin time or at least one weekday counts as a time scope.
		result = !string.IsNullOrEmpty(scope.dateBegin) || !string.IsNullOrEmpty(scope.timeBegin) || scope.weekdays.Count > 0;
		return result;
	}

	public override string ToString ()
	{
		// Shows only the first speech text, or "no speech" when the list is empty.
		return "sType: " + sType + " " + (speechList.Count > 0 ? speechList[0] : "no speech");
	}
}
