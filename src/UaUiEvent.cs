/*
 * UniEvent subtype that carries an event id, -1 until set, and two image path strings that start
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UaUiEvent : Manager.EventManager.UniEvent
{
	/** 资源地址显示加载中 */
	public const int RESLOADING_EVENT = 0;

	public int eventId = -1;
	/** 图片地址 */
	public string descImagePath = string.Empty;
	/** 图片标题地址 */
	public string descTextImagePath = string.Empty;
}
