/*
 * Keeps SceneInfo entries in a public map keyed by string, created empty.
 */
using System.Collections.Generic;

public class SceneInfos
{
	public Dictionary<string, SceneInfo> infos;
	public SceneInfos()
	{
		infos = new Dictionary<string, SceneInfo>();
	}
}
