/*
 * Holds a scene name and a map from names to names for the scene's components, filled through
 * Init.
 */
using System.Collections.Generic;

public class SceneComponentModel : IComponentModel<SceneComponentModel>
{
    public BindableValue<string> sceneName;
    public Dictionary<string, string> sceneComponentNames;

    public SceneComponentModel()
    {
        sceneComponentNames = new Dictionary<string, string>();
    }

    public void Init(string sName, Dictionary<string, string> list)
    {
        sceneName = new BindableValue<string>(sName);
        // Pairs are copied into the existing dictionary rather than replacing it. Add throws on a
        // key that is already present, including one left over from an earlier Init call.
        foreach (var pair in list)
        {
            sceneComponentNames.Add(pair.Key, pair.Value);
        }
    }

    public override void OnValueChanged(SceneComponentModel oldValue, SceneComponentModel newValue)
    {
    }
}
