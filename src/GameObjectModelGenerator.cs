using UnityEngine;

/// <summary>
/// Builds the model of a scene object from its type name. An "Avatar" gets its skin model,
/// registered under "AvatarSkinComponentModel" with no avatar yet: assigning the avatar info
/// later (UASceneManager.ShowAvatar, ResLoadingUI) is what builds the character.
/// </summary>
public static class GameObjectModelGenerator
{
    public static GameObjectModel InitGameObjectModel(string type, GameObject go)
    {
        GameObjectModel model = new GameObjectModel(go);
        model.GOMType = type;
        if (type == UniConfig.GTYPE_AVATAR)
        {
            model.Add(UniConfig.CTYPE_AVATA, new BindableValue<AvatarSkinComponentModel>(new AvatarSkinComponentModel(null)));
        }
        return model;
    }
}
