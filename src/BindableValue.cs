/// <summary>
/// Holds one value and raises OnValueChanged with the old and new value whenever the value property
/// is assigned something that object.Equals judges different. Assigning an equal value is silent,
/// reads never fire the event, and an unset handler is skipped.
/// </summary>
public class BindableValue<T> : IBindable
{
    public delegate void ValueChangedHandler(T oldValue, T newValue);

    public ValueChangedHandler OnValueChanged;

    private T mValue;

    public BindableValue(T value)
    {
        mValue = value;
    }

    /// <summary>
    /// BindableValue.
    /// 采用Get/Set模式，通过事件变量名(oldValue, value)直接调用
    /// </summary>
    public T value
    {
        get
        {
            return mValue;
        }
        set
        {
            if (!object.Equals(mValue, value))
            {
                T oldValue = mValue;
                mValue = value;
                ValueChanged(oldValue, mValue);
            }
        }
    }

    private void ValueChanged(T oldValue, T newValue)
    {
        if (OnValueChanged != null)
        {
            OnValueChanged(oldValue, newValue);
        }
    }
}
