/*
 * Row tagged wallpaper that records a bot and uId's current scene name, scene and effect ids, and
 * avcVersion, with a ToString that lists every field.
 */
using UnityEngine;
using System;

[DbTable("wallpaper")]
public class WallpaperInfo{
	public int botId;
	public string uId;
	public int avcVersion;
	public string currentSceneName;
    public String sceneId;
    public String effectId;

	public override string ToString ()
	{
		return "botId: " + botId + ", uId: " + uId + ", avcVersion: " + avcVersion + ", currentSceneName: " + currentSceneName + ", sceneId: " + sceneId + ", effectId: " + effectId;
	} 
}
