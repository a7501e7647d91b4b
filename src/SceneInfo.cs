/*
 * Row describing one scene resource by alias, name, file and avcVersion. isDefault is stored as an
 * int, and ToString prints every field.
 */
using UnityEngine;

[DbTable("sceneinfo")]
public class SceneInfo
{
	public string 					sceneNameAlias;
	public string 					sceneName;
	public string 					sceneNameFile;
	public int                      isDefault;
	public int 						avcVersion;

	public override string ToString ()
	{
		return "SceneInfo:avcVersion:" + avcVersion + ",sceneNameAlias:" + sceneNameAlias + ",sceneName:" + sceneName + ",sceneNameFile:" + sceneNameFile + ",isDefault:" + isDefault;
	} 
}
