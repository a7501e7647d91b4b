/*
 * Extension methods read typed values from a string-keyed object dictionary, falling back to a
 * default when a key is missing or null, and give a UI Image a gray material of its own.
 */
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
public static class ExtendMethodUtil
{
    private const string TAG = "obralin---Unity---ExtendMethodUtil-->";

    /// <summary>
    /// Returns null for a missing key without logging, unlike the typed getters below.
    /// </summary>
    public static object GetObjectValue(this Dictionary<string, object> dic, string key)
    {
        object value;
        dic.TryGetValue(key, out value);
        return value;
    }
    
    /// <summary>
    /// A missing key is logged as an error and yields the default; a key present with a null value
    /// yields the default silently.
    /// </summary>
    public static string GetStringValue(this Dictionary<string, object> dic, string key)
    {
        var value = string.Empty;
        if (dic.TryGetValue(key, out var dicValue))
        {
            if (dicValue != null)
            {
                value = System.Convert.ToString(dicValue);
            }
        }
        else
        {
            LogUtils.e(TAG, "key=" + key + " not exists");
        }
        return value;
    }

    public static int GetIntValue(this Dictionary<string, object> dic, string key)
    {
        var value = 0;
        if (dic.TryGetValue(key, out var dicValue))
        {
            if (dicValue != null)
            {
                // Convert.ToInt32 rounds doubles to nearest even (2.5 gives 2) and throws for text
                // such as "abc" rather than returning 0.
                value = System.Convert.ToInt32(dicValue);
            }
        }
        else
        {
            LogUtils.e(TAG, "key=" + key + " not exists");
        }
        return value;
    }

    public static bool GetBooleanValue(this Dictionary<string, object> dic, string key)
    {
        var value = false;
        if (dic.TryGetValue(key, out var dicValue))
        {
            if (dicValue != null)
            {
                value = System.Convert.ToBoolean(dicValue);
            }
        }
        else
        {
            LogUtils.e(TAG, "key=" + key + " not exists");
        }
        return value;
    }
    /// <summary>
    /// 克隆Shader
    /// </summary>
    /// <param name="img"></param>
    public static void CloneMat(this UnityEngine.UI.Image img)
    {
        if (img.material)
        {
            if (img.material.name.Equals("cloneMat"))
            {
                return;
            }
        }
        // The "cloneMat" name marks an Image already given its own material, so repeat calls keep
        // it instead of building another.
        var mat = new Material(Shader.Find("UI/Gray")) { name = "cloneMat" };
        img.material = mat;
    }
}
