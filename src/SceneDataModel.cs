/*
 * Names a scene and holds a string-to-string map, ObjAndTypes, which is created empty.
 */
using UnityEngine;

public class SceneDataModel
{
	public string sceneName;
	public DictionaryExtension<string,string> ObjAndTypes;
	public SceneDataModel()
	{
		ObjAndTypes = new DictionaryExtension<string, string>();
	}
}
