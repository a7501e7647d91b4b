/*
 * Finds a descendant by name: FindObject starts the recursive FindIn at the parent's transform,
 * which is itself never matched, and returns the found Transform's GameObject.
 */
using UnityEngine;

public static class GameObjectExtension
{
    /// <summary>
    /// The first descendant (depth first, inactive ones included) with this name, or null.
    /// </summary>
    public static GameObject FindObject(this GameObject parent, string name)
    {
        Transform found = FindIn(parent.transform, name);
        return found != null ? found.gameObject : null;
    }

    private static Transform FindIn(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            // Descending before the next sibling means a match deep under an earlier child wins
            // over a later sibling with the same name.
            Transform found = FindIn(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
