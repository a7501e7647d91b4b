/*
 * Wraps a caller-supplied dictionary and reports edits through two public delegate fields.
 * AddValue inserts a new key and fires OnValueAdded. The indexer setter replaces an existing key's
 * value and fires OnValueChanged, but only when object.Equals finds the new value different. The
 * constructor keeps the given dictionary itself, so edits made directly to it raise no events.
 */
using System.Collections.Generic;

public class BindableDic<TKey, TValue>
{
    public delegate void ValueAddedHandler(TKey key, TValue value);
    public delegate void ValueChangedHandler(TKey key, TValue oldValue, TValue newValue);

    public ValueAddedHandler OnValueAdded;
    public ValueChangedHandler OnValueChanged;

    private Dictionary<TKey, TValue> mValue;

    public BindableDic(Dictionary<TKey, TValue> value)
    {
        mValue = value;
    }


    public void AddValue(TKey key, TValue value)
    {
        // With a null dictionary the call does nothing and no event fires.
        if (mValue != null)
        {
            // Dictionary.Add throws on a duplicate key, so the event below is then not raised.
            mValue.Add(key, value);
            ValueAdded(key, value);
        }
    }

    public bool ContainsKey(TKey key)
    {
        return mValue.ContainsKey(key);
    }

    /// <summary>
    /// HashMap模拟绑定
    /// 事件变量名(key, oldValue, value),赋值将直接调用事件
    /// </summary>
    /// <value>The value.</value>
    public TValue this[TKey key]
    {
        get
        {
            return mValue[key];
        }
        set
        {
            // The setter can only replace: reading mValue[key] throws KeyNotFoundException for an
            // absent key, so new keys must go through AddValue.
            if (!object.Equals(mValue[key], value))
            {
                TValue oldValue = mValue[key];
                mValue[key] = value;
                ValueChanged(key, oldValue, value);
            }
        }
    }

    private void ValueAdded(TKey key, TValue value)
    {
        if (OnValueAdded != null)
        {
            OnValueAdded(key, value);
        }
    }

    private void ValueChanged(TKey key, TValue oldValue, TValue newValue)
    {
        if (OnValueChanged != null)
        {
            OnValueChanged(key, oldValue, newValue);
        }
    }
}
