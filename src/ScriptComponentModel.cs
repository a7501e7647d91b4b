/*
 * Mirrors a script component's parameters onto the bound GameObject by reflection. For every added
 * or changed parameter, it looks up the type named by clsTypeStr, adds that component to mStub
 * when it is missing, and writes the value into the public field named by the key.
 */
using System;
using System.Collections.Generic;


public class ScriptComponentModel : IComponentModel<ScriptComponentModel>
{
    public string clsTypeStr = string.Empty;
    public BindableDic<string, object> parameters;

    public ScriptComponentModel(string clsTypeStr) : this(clsTypeStr, new Dictionary<string, object>())
    {
    }

    public ScriptComponentModel(string clsTypeStr, Dictionary<string, object> dic)
    {
        this.clsTypeStr = clsTypeStr;
        parameters = new BindableDic<string, object>(dic);
        parameters.OnValueAdded += OnValueAdded;
        parameters.OnValueChanged += OnValueChanged;
    }

    public void SetParameters(string name, object o)
    {
        if (!parameters.ContainsKey(name))
        {
            parameters.AddValue(name, o);
        }
        else
        {
            parameters[name] = o;
        }
    }

    public override void OnValueChanged(ScriptComponentModel oldValue, ScriptComponentModel newValue)
    {
    }

    public void OnValueChanged(string key, object oldValue, object newValue)
    {
        Type type = Type.GetType(clsTypeStr);
        // Until Bind sets mStub, changes are not written to any component. GetField uses the key
        // as an exact field name.
        if (mStub != null)
        {
            UnityEngine.Component script = mStub.GetComponent(type);
            if (script != null)
            {
                type.GetField(key).SetValue(script, newValue);
            }
            else
            {
                script = mStub.AddComponent(type);
                type.GetField(key).SetValue(script, newValue);
            }
        }
    }

    public void OnValueAdded(string key, object value)
    {
        // An addition is handled as a change from null.
        OnValueChanged(key, null, value);
    }
}
