/*
 * Groups a list of EffectInfo under one effectVer; the list starts empty.
 */
using jce;
using System.Collections.Generic;

public class EffectResInfo
{
	public int effectVer;
	public List<EffectInfo> effectInfos = new List<EffectInfo>();

	public EffectResInfo()
	{
	}
}
