/*
 * A GameObjectModel variant whose Add binds a component only when mContext is set. Components
 * added while it is null are stored without being bound.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneModel : GameObjectModel
{
   
    public SceneModel()
	{

	}
    public override void Add<T>(string type, BindableValue<T> bindableComponent)
    {
		List<IBindable> typeComponents;
		mComponents.TryGetValue(type, out typeComponents);
		if (null == typeComponents)
		{
			mComponents[type] = new List<IBindable>();
		}
        // Unlike the base Add, the cast is applied to the BindableValue object itself rather than
        // to its value.
        IComponentModel<T> componentModel = bindableComponent as IComponentModel<T>;
        if(null != mContext)
        {
			componentModel.Bind(mContext);
        }
        mComponents[type].Add(bindableComponent);
    }
}
