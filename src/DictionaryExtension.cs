using System.Collections.Generic;

/// <summary>
/// A Dictionary whose Add replaces the value of a key that is already there instead of throwing:
/// SACondition fills default condition keys that callers then Add again with their own values,
/// and the scene loader re-Adds the same scene keys on every scene switch.
/// </summary>
public class DictionaryExtension<K, V> : Dictionary<K, V>
{
    public new void Add(K key, V value)
    {
        this[key] = value;
    }
}
