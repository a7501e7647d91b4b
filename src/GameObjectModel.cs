/*
 * Holds a GameObject and lists of bindable components grouped by a type string. Add creates the
 * list for a type on first use, binds the component's value to mContext, and then appends it. Set
 * has an empty body.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectModel
{
	public int               mId = -1;
	public string            GOMType = string.Empty;
	public GameObject        mContext;
	public List<string>      componentTypes;
	public Dictionary<string, List<IBindable>> mComponents;
	public GameObjectModel()
	{
		mComponents = new Dictionary<string, List<IBindable>>();
	}
	public GameObjectModel(GameObject context)
	{
		mContext = context;
		mComponents = new Dictionary<string, List<IBindable>>();
	}
	/// <summary>
	/// With the parameterless constructor mContext is null, so Bind receives null.
	/// </summary>
	public virtual void Add<T>(string type, BindableValue<T> bindableComponent) where T : IComponentModel<T>
	{
		List<IBindable> typeComponents;
		// TryGetValue leaves typeComponents null for a missing key, which leads to creating the
		// list.
		mComponents.TryGetValue(type, out typeComponents);
		if (null == typeComponents)
		{
			mComponents[type] = new List<IBindable>();
		}
        bindableComponent.value.Bind(mContext);
		mComponents[type].Add(bindableComponent);
	}
	public void Set<T>(string type, T bindableComponent, int witch = 0) where T : IBindable
	{
	}
}
