/*
 * Declares an empty public class with no fields, methods or behavior.
 */
using UnityEngine;

public class UInfoCacheUtils
{
}
