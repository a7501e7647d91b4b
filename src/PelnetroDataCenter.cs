/*
 * Holds shared scene data: game-object models keyed by string, scene data models keyed by int, and
 * a UInfo that is set and read through plain accessors.
 */
using UnityEngine;
using UnityEngine.UI;

public class PelnetroDataCenter
{
    private UInfo uInfo;

    public DictionaryExtension<string, GameObjectModel> mGameObjectModels;
    public DictionaryExtension<int, SceneDataModel> mSceneDataModels;

    public PelnetroDataCenter()
    {
        mGameObjectModels = new DictionaryExtension<string, GameObjectModel>();
        mSceneDataModels = new DictionaryExtension<int, SceneDataModel>();
    }

    public UInfo GetUInfo()
    {
        return uInfo;
    }

    public void SetUInfo(UInfo uInfo)
    {
        this.uInfo = uInfo;
    }
}
