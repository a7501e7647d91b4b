/*
 * Event payload for a touched collider on a tagged model; type holds one of the three TOUCH_TYPE
 * codes.
 */
using System;
using UnityEngine;
using Manager.EventManager;
using XLua;

namespace Manager.TouchManager
{
	[LuaCallCSharp(GenFlag.No)]
	public class TouchBodyEvent : UniEvent
	{
		public static int TOUCH_TYPE_NORMAL = 1;
		public static int TOUCH_TYPE_SLIDE_SHORT = 2;
		public static int TOUCH_TYPE_SLIDE_LONG = 3;

		public int type = TOUCH_TYPE_NORMAL;
		public string modelTag = String.Empty;
		public string touchBody = String.Empty;
	}
}
