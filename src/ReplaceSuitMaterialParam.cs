/*
 * Pairs a material index with a source name, both set through the constructor.
 */
using UnityEngine;

/// <summary>
/// Material paramet.
/// </summary>
public class ReplaceSuitMaterialParam
{
    public int index;
    public string src = string.Empty;

    public ReplaceSuitMaterialParam(int index, string src)
    {
        this.index = index;
        this.src = src;
    }
}
