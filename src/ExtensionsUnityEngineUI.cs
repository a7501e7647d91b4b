/*
 * Extension methods that read and write the "_GrayWeight" float on the material a UI element
 * renders with. The Image overloads behave the same as the Graphic ones.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionsUnityEngineUI
{
	public static float GetGray(this Graphic argTarget)
	{
		return argTarget.materialForRendering.GetFloat ("_GrayWeight");
	}

	public static void SetGray(this Graphic argTarget, float argValue)
	{
		argTarget.materialForRendering.SetFloat ("_GrayWeight", argValue);
	}

	public static float GetGray(this Image argTarget)
	{
		return argTarget.materialForRendering.GetFloat ("_GrayWeight");
	}

	public static void SetGray(this Image argTarget, float argValue)
	{
		argTarget.materialForRendering.SetFloat ("_GrayWeight", argValue);
	}
}
