/*
 * Extension methods for Unity UI Text that shorten a string and end it with an ellipsis character.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class ViewUtils
{
	public static int TEXT_ELLIPSIS_LENGTH = 3;
	public static int TEXT_MAX_SHOWN = 14;
	
	public static void AdjustTextWithEllipsis(this Text textComponent, string value)
	{
		TextGenerator generator = new TextGenerator();
		var rectTransform = textComponent.GetComponent<RectTransform>();
		var settings = textComponent.GetGenerationSettings(rectTransform.rect.size);
		
		generator.Populate(value, settings);
		
		// Number of characters that fit the rect. With limit 10 and a 15-character value, 7
		// characters plus "…" are shown. Math.Max keeps the cut at zero when limit is under 3.
		var limit = generator.characterCountVisible;
		string result = value;
		
		if (value.Length > limit)
		{
			//处理范围问题
			result = value.Substring(0, Math.Max(0, limit - TEXT_ELLIPSIS_LENGTH));
			result += "…";
		}
		
		textComponent.text = result;
	}
	
	public static void AdjustTextWithEllipsisBySize(this Text textComponent, string value)
	{
		string result = value;
		// Fixed cut that ignores the rect size: a 20-character value shows its first 14 characters
		// plus "…".
		if (value.Length > TEXT_MAX_SHOWN)
		{
			//处理范围问题
			result = value.Substring(0, TEXT_MAX_SHOWN);
			result += "…";
		}
		
		textComponent.text = result;
	}
}
