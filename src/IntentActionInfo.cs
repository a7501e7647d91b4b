/*
 * Names an intent and holds its loop flag and two ordered lists of action names, both created
 * empty.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;

public class IntentActionInfo
{
	public string intentName;
	public bool isLoop;
	public List<string> actionList = new List<string>();
	public List<string> endActionList = new List<string>();
	public IntentActionInfo()
	{
	}
}
