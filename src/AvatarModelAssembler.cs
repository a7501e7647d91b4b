using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a 3D avatar on its object from a skeleton (rig), suits and accessories hung on joints.
/// Each part is a prefab of the current avatar's bundle (the file named by the avatar info for
/// that rig, suit or accessory), or of Resources "Prefab/" when the bundle has none. The
/// skeleton is a child of this object; the suits' skinned meshes are combined onto it and the
/// suit objects dropped; an accessory is a child of its joint.
/// </summary>
public class AvatarModelAssembler : MonoBehaviour
{
    private const string TAG = "xkq debug Unity Res::AvatarModelAssembler ";

    private GameObject m_skeleton;

    /// <summary>
    /// The skeleton of this object. A new assembler is added on every avatar update, so one made
    /// earlier may hold it.
    /// </summary>
    private GameObject Skeleton
    {
        get
        {
            if (m_skeleton != null)
            {
                return m_skeleton;
            }
            foreach (AvatarModelAssembler other in GetComponents<AvatarModelAssembler>())
            {
                if (other != this && other.m_skeleton != null)
                {
                    m_skeleton = other.m_skeleton;
                    break;
                }
            }
            return m_skeleton;
        }
    }

    /// <summary>
    /// Replaces the skeleton with a new one of the rig. A suit that names no rig wears the rig of
    /// the avatar in use.
    /// </summary>
    public void initSkeleton(string rigName)
    {
        AvatarInfo info = UASceneManager.self.GetCurAvatarInfo();
        if (string.IsNullOrEmpty(rigName) && info != null && info.avatarRigInfo != null)
        {
            rigName = info.avatarRigInfo.rigName;
        }
        if (string.IsNullOrEmpty(rigName))
        {
            LogUtils.e(TAG, "initSkeleton rigName is empty");
            return;
        }
        GameObject old = Skeleton;
        if (old != null)
        {
            Object.DestroyImmediate(old);
        }
        m_skeleton = null;

        string abName = ResourceUtils.resName2abName(rigName);
        if (info != null && info.avatarRigInfo != null && rigName.Equals(info.avatarRigInfo.rigName) && !string.IsNullOrEmpty(info.avatarRigInfo.rigNameFile))
        {
            abName = info.avatarRigInfo.rigNameFile;
        }
        GameObject skeleton = LoadModel(rigName, abName);
        if (skeleton == null)
        {
            LogUtils.e(TAG, "initSkeleton no rig " + rigName);
            return;
        }
        skeleton.name = rigName;
        skeleton.transform.SetParent(transform, false);
        skeleton.SetActive(true);
        m_skeleton = skeleton;
        LogUtils.i(TAG, "initSkeleton " + rigName + " under " + name);
    }

    /// <summary>
    /// Puts the suits on the skeleton: the skinned meshes of all of them become the skeleton's
    /// one skinned mesh, bound to its bones by name.
    /// </summary>
    public void replaceSuit(string[] suitNames)
    {
        GameObject skeleton = Skeleton;
        if (skeleton == null)
        {
            LogUtils.e(TAG, "replaceSuit but there is no skeleton");
            return;
        }
        if (suitNames == null || suitNames.Length == 0)
        {
            return;
        }

        AvatarInfo info = UASceneManager.self.GetCurAvatarInfo();
        ArrayList meshes = new ArrayList();
        List<GameObject> suits = new List<GameObject>();
        string combinedName = string.Empty;
        foreach (string suitName in suitNames)
        {
            if (string.IsNullOrEmpty(suitName))
            {
                continue;
            }
            string abName = ResourceUtils.resName2abName(suitName);
            if (info != null)
            {
                foreach (SuitInfo suitInfo in info.avatarSuitInfos.Values)
                {
                    if (suitName.Equals(suitInfo.suitName) && !string.IsNullOrEmpty(suitInfo.suitNameFile))
                    {
                        abName = suitInfo.suitNameFile;
                        break;
                    }
                }
            }
            GameObject suit = LoadModel(suitName, abName);
            if (suit == null)
            {
                LogUtils.e(TAG, "replaceSuit no suit " + suitName);
                continue;
            }
            suits.Add(suit);
            foreach (SkinnedMeshRenderer smr in suit.GetComponentsInChildren<SkinnedMeshRenderer>(true))
            {
                if (smr.sharedMesh != null)
                {
                    meshes.Add(smr);
                }
            }
            combinedName = suitName;
        }

        if (meshes.Count > 0)
        {
            new AvatarCombineSkinnedMgr().CombineObject(skeleton, meshes, combinedName);
        }
        foreach (GameObject suit in suits)
        {
            Object.DestroyImmediate(suit);
        }
        LogUtils.i(TAG, "replaceSuit " + string.Join(",", suitNames) + ", meshes = " + meshes.Count);
    }

    /// <summary>
    /// Takes the accessory oldAccessoriesName off the joint (when given) and hangs
    /// newAccessoriesName there with the local rotation given in euler angles. The avatar info in
    /// use records the new one for the next update.
    /// </summary>
    public void replaceAccessories(string jointName, string oldAccessoriesName, string newAccessoriesName, Vector3 offset)
    {
        GameObject skeleton = Skeleton;
        if (skeleton == null)
        {
            LogUtils.e(TAG, "replaceAccessories but there is no skeleton");
            return;
        }
        GameObject joint = skeleton.name == jointName ? skeleton : skeleton.FindObject(jointName);
        if (joint == null)
        {
            LogUtils.e(TAG, "replaceAccessories no joint " + jointName + " in " + skeleton.name);
            return;
        }

        if (!string.IsNullOrEmpty(oldAccessoriesName))
        {
            Transform old = joint.transform.Find(oldAccessoriesName);
            if (old != null)
            {
                Object.DestroyImmediate(old.gameObject);
            }
        }
        if (string.IsNullOrEmpty(newAccessoriesName))
        {
            return;
        }

        AvatarInfo info = UASceneManager.self.GetCurAvatarInfo();
        string abName = ResourceUtils.resName2abName(newAccessoriesName);
        if (info != null)
        {
            foreach (AccessoriesInfo accessoriesInfo in info.avatarAccessoriesInfo.Values)
            {
                if (newAccessoriesName.Equals(accessoriesInfo.accessoriesName) && !string.IsNullOrEmpty(accessoriesInfo.accessoriesNameFile))
                {
                    abName = accessoriesInfo.accessoriesNameFile;
                    break;
                }
            }
        }
        GameObject accessories = LoadModel(newAccessoriesName, abName);
        if (accessories == null)
        {
            LogUtils.e(TAG, "replaceAccessories no accessories " + newAccessoriesName);
            return;
        }
        accessories.name = newAccessoriesName;
        accessories.transform.SetParent(joint.transform, false);
        accessories.transform.localPosition = Vector3.zero;
        accessories.transform.localRotation = Quaternion.Euler(offset);
        accessories.SetActive(true);
        if (info != null)
        {
            info.AddAccessories(jointName, accessories);
        }
        LogUtils.i(TAG, "replaceAccessories " + jointName + ": " + oldAccessoriesName + " -> " + newAccessoriesName);
    }

    /// <summary>
    /// A new object of the prefab, from the current avatar's bundle folder or Resources.
    /// </summary>
    private GameObject LoadModel(string resName, string abName)
    {
        AvatarInfo info = UASceneManager.self.GetCurAvatarInfo();
        string path = info != null ? ResourceUtils.GetResPathStr(info.botId, info.avcVersion) : string.Empty;
        return ResourceUtils.loadResource(resName, abName, path, ResourceUtils.TYPE_GAMEOBJECT) as GameObject;
    }
}
