/*
 * Base for component models: Bind stores the target GameObject in mStub, UnBind clears it, and
 * subclasses react to changes.
 */
using UnityEngine;

public abstract class IComponentModel<T>
{
    public bool isUpdated = false;
    public GameObject mStub;

    protected IComponentModel()
    {
    }

    public void Bind(GameObject go)
    {
        mStub = go;
    }

    public void UnBind()
    {
        mStub = null;
    }

    public abstract void OnValueChanged(T oldValue, T newValue);
}
