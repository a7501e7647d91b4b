/*
 * Row tagged itemredpoint that links an item id to a uid, a type and a fromWhere code.
 */
using UnityEngine;

[DbTable("itemredpoint")]
public class RedPointInfo {

	public int 		itemId;
	public string 	uid;
	public string 	type;
	public int 		fromWhere;
}
