using UnityEngine;

/// <summary>
/// Builds the model of a scene object from its type name. An "Avatar" gets its skin model under
/// "AvatarSkinComponentModel", bound to the object, and is kept in the data center under
/// "ModelInstance", where ShowAvatar (UASceneManager, ResLoadingUI) finds it. The skin model
/// starts with the avatar now in use, which builds the character on the object; a later
/// ShowAvatar with another avatar info rebuilds it.
/// </summary>
public static class GameObjectModelGenerator
{
    public static GameObjectModel InitGameObjectModel(string type, GameObject go)
    {
        GameObjectModel model = new GameObjectModel(go);
        model.GOMType = type;
        if (type == UniConfig.GTYPE_AVATAR)
        {
            BindableValue<AvatarSkinComponentModel> skin = new BindableValue<AvatarSkinComponentModel>(new AvatarSkinComponentModel(null));
            model.Add(UniConfig.CTYPE_AVATA, skin);
            PelnetroDataCenter dataCenter = UASceneManager.self.GePelnetroDataCenter();
            if (dataCenter != null)
            {
                dataCenter.mGameObjectModels.Add(UniConfig.TAG_MODELINSTANCE, model);
            }
            AvatarInfo avatarInfo = UASceneManager.self.GetCurAvatarInfo();
            if (go != null && avatarInfo != null)
            {
                skin.value.avatarInfo.value = avatarInfo;
            }
        }
        return model;
    }
}
