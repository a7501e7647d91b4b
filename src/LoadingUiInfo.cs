/*
 * Row holding a bot's loading-screen image paths together with an avcVersion.
 */
using UnityEngine;

[DbTable("loadinguiinfo")]
public class LoadingUiInfo{
	public int 		botId;
	public string 	descImagePath;
	public string 	descTextImagePath;
	public int 		avcVersion;

}
