using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarCombineSkinnedMgr
{
    /// <summary>
    /// The combine texture max.
    /// </summary>
    private const int COMBINE_TEXTURE_MAX = 512;

    /// <summary>
    /// The combine diffuse texture.
    /// </summary>
    private const string COMBINE_DIFFUSE_TEXTURE = "_MainTex";

    /// <summary>
    /// Combines the object.
    /// </summary>
    /// <param name="skeleton">Skeleton.</param>
    /// <param name="meshes">Meshes.</param>
    /// <param name="suitName">Suit name.</param>
    public void CombineObject(GameObject skeleton, ArrayList meshes, string suitName = "")
    {
        // Every transform under the skeleton, inactive ones included, is a candidate bone for the
        // name match below.
        List<Transform> boneList = new List<Transform>();
        boneList.AddRange(skeleton.GetComponentsInChildren<Transform>(true));
        List<Material> materialList = new List<Material>();
        List<CombineInstance> combineList = new List<CombineInstance>();
        List<Transform> bones = new List<Transform>();
        List<Vector2[]> uvList = null;
        Material material = null;
        Texture2D texture = null;
        int index = 0;

        for (int i = 0; i < meshes.Count; i++)
        {
            SkinnedMeshRenderer smr = (SkinnedMeshRenderer)meshes[i];

            // Only the first material and submesh 0 of each renderer go into the result, so extra
            // submeshes are dropped.
            materialList.Add(smr.materials[0]);

            CombineInstance ci = new CombineInstance();
            ci.mesh = smr.sharedMesh;
            ci.subMeshIndex = 0;
            combineList.Add(ci);

            //将原来的骨骼.累加到Bones
            for (int j = 0; j < smr.bones.Length; j++)
            {
                int findJ = 0;

                // Bones are matched by name alone; the first transform with that name wins, and a
                // bone with no match is bound to the skeleton root so the bone list stays aligned
                // with the mesh's bone indices.
                for (findJ = 0; findJ < boneList.Count; findJ++)
                {
                    if (smr.bones[j].name.Equals(boneList[findJ].name))
                    {
                        bones.Add(boneList[findJ]);
                        break;
                    }
                }
                if (findJ == boneList.Count)
                {
                    bones.Add(skeleton.transform);
                }
            }
        }

        var skinnedTmp = skeleton.GetComponent<SkinnedMeshRenderer>();
        if (skinnedTmp != null)
        {
            // Removed at once, not at the end of the frame, so the AddComponent below does not
            // clash with the old renderer.
            UnityEngine.Object.DestroyImmediate(skinnedTmp);
        }
        SkinnedMeshRenderer r = skeleton.AddComponent<SkinnedMeshRenderer>();
        r.sharedMesh = new Mesh();
        // mergeSubMeshes false keeps one submesh per source mesh, lining up with one material
        // each; useMatrices false keeps vertices in their own space.
        r.sharedMesh.CombineMeshes(combineList.ToArray(), false, false);
        r.bones = bones.ToArray();
        r.materials = materialList.ToArray();

        Dictionary<int, string> sd = new Dictionary<int, string>();

        for (int i = 0; i < r.materials.Length; i++)
        {
            sd.Add(i, r.materials[i].name);
        }
    }
}
