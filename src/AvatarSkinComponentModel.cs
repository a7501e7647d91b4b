/*
 * Keeps an avatar's description in a bindable value and rebuilds the avatar under the bound stub
 * GameObject whenever that value changes. The change handler picks one of two paths. Without a rig
 * name, it clears the stub's children and loads a whole prefab asynchronously. With a rig name, it
 * drives an AvatarModelAssembler on the stub to set the skeleton, the suit and the per-joint
 * accessories. Both paths set up lip sync through InitOLipSync, but only when there is no previous
 * suit or the suit name changed. Bind must have set mStub before a change arrives, because both
 * paths read it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarSkinComponentModel : IComponentModel<AvatarSkinComponentModel>
{
    private const string TAG = "xkq debug Unity Res::AvatarSkinComponentModel ";
    public BindableValue<AvatarInfo> avatarInfo;

    public AvatarSkinComponentModel(AvatarInfo info)
    {
        // Subscribing here means every later change to avatarInfo runs OnAvatarInfoChanged with
        // the previous and the new info.
        avatarInfo = new BindableValue<AvatarInfo>(info);
        avatarInfo.OnValueChanged += OnAvatarInfoChanged;
    }

    public override void OnValueChanged(AvatarSkinComponentModel oldVlaue, AvatarSkinComponentModel newValue)
    {
    }


    //形状对口型
    void InitOLipSync(GameObject stub, int botId)
    {
        // Sets up audio-driven mouth animation for the given model object, choosing 2D or 3D mode
        // from the bot id.
        LogUtils.i(TAG, "InitOLipSync-->stub.name-->" + stub.name);
        // Both components live on the object tagged ModelInstance, not on the stub. Each is
        // fetched first and added only when missing, so repeated calls reuse one AudioSpectrum and
        // one Visualizer.
        GameObject streamAudioGameObject = GameObject.FindGameObjectWithTag("ModelInstance");
        AudioSpectrum audioSpectrum = streamAudioGameObject.GetComponent<AudioSpectrum>();
        if (audioSpectrum == null)
        {
            audioSpectrum = streamAudioGameObject.AddComponent<AudioSpectrum>();
        }
        Visualizer visualizer = streamAudioGameObject.GetComponent<Visualizer>();
        if (visualizer == null)
        {
            visualizer = streamAudioGameObject.AddComponent<Visualizer>();
        }
        visualizer.SetRendererObj(stub);
        // The two named bots use 2D mode; every other bot id selects 3D.
        if (botId == UniConfig.BOTID_UKYO || botId == UniConfig.BOTID_NAKORURU)
        {
            visualizer.Set2D(true);
        }
        else
        {
            visualizer.Set2D(false);
        }
    }

    /// <summary>
    /// Returns the blend-shape count of the SkinnedMeshRenderer on the transform's GameObject. It
    /// returns -1 when the transform is null or has no such renderer, so callers can tell "no
    /// renderer" apart from zero shapes.
    /// </summary>
    private int getBlendShapeCount(Transform transform)
    {
        if (transform != null)
        {
            SkinnedMeshRenderer skinnedMeshRenderer = transform.gameObject.GetComponent<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer != null)
            {
                return skinnedMeshRenderer.sharedMesh.blendShapeCount;
            }
        }

        return -1;
    }

    public void OnAvatarInfoChanged(AvatarInfo oldValue, AvatarInfo newValue)
    {
        LogUtils.i("xkq debug Unity Res::AvatarSkinComponentModel OnAvatarInfoChanged");
        
        
        // A missing rig info or an empty rig name selects the whole-prefab path; any non-empty rig
        // name selects the assembler path.
        if (newValue.avatarRigInfo == null || string.IsNullOrEmpty(newValue.avatarRigInfo.rigName))
        {
            UpdateAvatarImplForG(oldValue, newValue);
        }
        else
        {
            UpdateAvatarImpl(oldValue, newValue);
        }
    }

    public void UpdateAvatarImplForG(AvatarInfo oldInfo, AvatarInfo newInfo)
    {
        LogUtils.i("xkq debug Unity Res::AvatarSkinComponentModel UpdateAvatarImplForG");
        if (newInfo == null)
        {
            if (LogUtils.EnableLog)
            {
                LogUtils.i("xkq debug unity updateAvatar :: avatarInfo is null !!");
            }

            return;
        }

        // Removes every existing child of the stub, walking from the last index down so that
        // destroying a child never shifts the index of one still to be visited.
        Transform stubTransform = mStub.GetComponent<Transform>();
        if (stubTransform.childCount > 0)
        {
            for (var i = stubTransform.childCount - 1; i >= 0; i--)
            {
                Object.DestroyImmediate(stubTransform.GetChild(i).gameObject);
            }
        }

        LogUtils.i("xkq debug Unity Res::AvatarSkinComponentModel LoadGameObjectSync  resName = " + (newInfo.defaultSuitInfo != null ? (newInfo.defaultSuitInfo.suitName) : null) + " abName = " + (newInfo.defaultSuitInfo != null ? newInfo.defaultSuitInfo.suitNameFile : null));
        // If an object tagged Robot already exists, nothing is loaded and only a log line is
        // written.
        GameObject newStubChild = GameObject.FindGameObjectWithTag("Robot");
        GameObject modelInstance = GameObject.FindGameObjectWithTag("ModelInstance");

        if (newStubChild == null)
        {
            LogUtils.i(TAG, "load robot res");

            // The resource and bundle names come from the default suit, or are null without one;
            // the path comes from the bot id and version. The callback runs when the asset is
            // ready, so this method returns before the model exists.
            AssetManager.Instance.LoadAsset(newInfo.defaultSuitInfo != null ? newInfo.defaultSuitInfo.suitName : null, newInfo.defaultSuitInfo!=null?newInfo.defaultSuitInfo.suitNameFile:null, ResourceUtils.GetResPathStr(newInfo.botId, newInfo.avcVersion),
                typeof(GameObject), (obj) =>
                 {
                     // Only the first loaded object is instantiated. If that does not yield a
                     // GameObject, the asset entry is removed from AssetManager and the load is
                     // abandoned without the finish event.
                     newStubChild = Object.Instantiate(obj[0]) as GameObject;
                     if (newStubChild == null)
                     {
                         LogUtils.e(TAG, "========newStubChild is null========");
                         AssetManager.Instance.RemoveAsset(newInfo.defaultSuitInfo != null ? newInfo.defaultSuitInfo.suitName : null, newInfo.defaultSuitInfo != null ? newInfo.defaultSuitInfo.suitNameFile : null, ResourceUtils.GetResPathStr(newInfo.botId, newInfo.avcVersion));
                         return;
                     }
                     // Parenting under the stub means the next UpdateAvatarImplForG call destroys
                     // this model along with the stub's other children.
                     newStubChild.transform.parent = stubTransform;
                     if (UniConfig.IsCar)
                     {
                         // In the car build the model is moved to a fixed world position and
                         // scaled up uniformly; otherwise it keeps the prefab's own transform
                         // under the stub.
                         newStubChild.transform.position = new Vector3(-5.2f, -1.73f, -4.5f);
                         newStubChild.transform.localScale = new Vector3(2.63f, 2.63f, 2.63f);
                     }

                     LogUtils.i(TAG, " newStubChild.name-->" + newStubChild.name + "---->" + (newStubChild.activeSelf && newStubChild.activeInHierarchy)
                     + ", newStubChild.transform.position.x:" + newStubChild.transform.position.x + ", newStubChild.transform.position.y:" + newStubChild.transform.position.y + ", newStubChild.transform.position.z:" + newStubChild.transform.position.z);
                     LogUtils.i(TAG, string.Empty + stubTransform.name);
                     newStubChild.SetActive(true);
                     // Lip sync is set up when there is no old info or old suit, no new suit, or a
                     // changed suit name; re-selecting the same suit skips it.
                     if (oldInfo == null || oldInfo.defaultSuitInfo == null || newInfo.defaultSuitInfo == null || !oldInfo.defaultSuitInfo.suitName.Equals(newInfo.defaultSuitInfo.suitName))
                     {
                         InitOLipSync(newStubChild, newInfo.botId);
                     }
                     // Listeners learn that the model is loaded only through this event, which is
                     // dispatched after activation and lip-sync setup.
                     EventDispatcher.Instance.Dispatch("on_avatar_load_finish");
                 }, null, true);
        }
        else
        {
            LogUtils.i(TAG, "newStubChild is exists");
        }
    }

    public void UpdateAvatarImpl(AvatarInfo oldInfo, AvatarInfo newInfo)
    {
        if (newInfo == null)
        {
            if (LogUtils.EnableLog)
            {
                LogUtils.i("xkq debug unity updateAvatar :: avatarInfo is null !!");
            }

            return;
        }

        // A new AvatarModelAssembler component is added to the stub on each call. It is then used
        // for skeleton, suit and accessory changes, in that order.
        AvatarModelAssembler avatarModelAssembler = mStub.AddComponent<AvatarModelAssembler>();
        string tempRigName = newInfo.defaultSuitInfo != null ? newInfo.defaultSuitInfo.rigName : null;
        // The skeleton is rebuilt unless the old rig name contains the new one. For example, old
        // "rigA_v2" with new "rigA" keeps the skeleton, while new "rigB" rebuilds it.
        if (oldInfo == null || oldInfo.defaultSuitInfo == null || !oldInfo.defaultSuitInfo.rigName.Contains(tempRigName))
        {
            avatarModelAssembler.initSkeleton(tempRigName);
        }

        string replaceSuitName = newInfo.defaultSuitInfo != null ? newInfo.defaultSuitInfo.suitName : null;
        // The suit is swapped only on an exact name change, and the name is passed as a
        // one-element array.
        if (oldInfo == null || oldInfo.defaultSuitInfo == null || !oldInfo.defaultSuitInfo.suitName.Equals(replaceSuitName))
        {
            string[] suitNames = {
                replaceSuitName
            };
            avatarModelAssembler.replaceSuit(suitNames);
        }

        // The new info supplies joint-to-accessory-name pairs, and the old info supplies the
        // accessory objects per joint. With no old info or no old objects, every non-empty new
        // name is attached fresh.
        Dictionary<string, string> newjointName2AccessoriesName = newInfo.GetAccessoriesNames();
        Dictionary<string, GameObject> oldSwapableJointName2Accessories = oldInfo != null ? oldInfo.GetAccessoriesObjs() : null;

        if (newjointName2AccessoriesName != null && newjointName2AccessoriesName.Count > 0)
        {
            if (oldSwapableJointName2Accessories != null && oldSwapableJointName2Accessories.Count > 0)
            {
                // Iterates the new accessory joints and looks each one up in the old objects; an
                // old joint the new set does not list keeps its accessory.
                foreach (string jointName in newjointName2AccessoriesName.Keys)
                {
                    GameObject avatarAccessoriesTmp = null;
                    string accessoriesName = newjointName2AccessoriesName[jointName];
                    oldSwapableJointName2Accessories.TryGetValue(jointName, out avatarAccessoriesTmp);
                    if (LogUtils.EnableLog)
                    {
                        LogUtils.i("xkq debug unity updateAvatarImpl jointName " + jointName + " accessoriesName " + accessoriesName + " avatarAccessoriesTmp " + avatarAccessoriesTmp);
                    }

                    // An existing accessory is replaced only when its object name does not contain
                    // the new name. For example, old "hat_01(Clone)" with new "hat_01" is left
                    // alone, while new "hat_02" calls replaceAccessories(joint, "hat_01(Clone)",
                    // "hat_02", zero).
                    if (avatarAccessoriesTmp != null)
                    {
                        if (LogUtils.EnableLog)
                        {
                            LogUtils.i("xkq debug unity updateAvatarImpl avatarAccessoriesTmp.name " + avatarAccessoriesTmp.name + " accessoriesName " + accessoriesName);
                        }

                        if (!string.IsNullOrEmpty(accessoriesName) && !avatarAccessoriesTmp.name.Contains(accessoriesName))
                        {
                            avatarModelAssembler.replaceAccessories(jointName, avatarAccessoriesTmp.name, accessoriesName, default(Vector3));
                        }
                    }
                    else
                    {
                        if (LogUtils.EnableLog)
                        {
                            LogUtils.i("xkq debug unity updateAvatarImpl avatarAccessoriesTmp is null accessoriesName " + accessoriesName);
                        }

                        // With nothing attached at this joint, the old name passed is empty, so
                        // the assembler only attaches. An empty new name leaves the joint as it
                        // is.
                        if (!string.IsNullOrEmpty(accessoriesName))
                        {
                            avatarModelAssembler.replaceAccessories(jointName, string.Empty, accessoriesName, default(Vector3));
                        }
                    }
                }
            }
            else
            {
                // When there are no old accessories at all, every joint with a non-empty name gets
                // a fresh attach.
                foreach (string jointName in newjointName2AccessoriesName.Keys)
                {
                    if (!string.IsNullOrEmpty(newjointName2AccessoriesName[jointName]))
                    {
                        avatarModelAssembler.replaceAccessories(jointName, string.Empty, newjointName2AccessoriesName[jointName], default(Vector3));
                    }
                }
            }
        }

        // Same suit-change rule as the prefab path, except that here lip sync targets the stub
        // itself rather than a loaded child.
        if (oldInfo == null || oldInfo.defaultSuitInfo == null || newInfo.defaultSuitInfo == null || !oldInfo.defaultSuitInfo.suitName.Equals(newInfo.defaultSuitInfo.suitName))
        {
            InitOLipSync(mStub, newInfo.botId);
        }
    }
}
