/*
 * Animates mouth blend shapes from a queue of lip values. Start picks a renderer and finds the
 * indices of four mouth shapes. Callers queue values with SetLipDataList or AddLipData, then call
 * StartShowLip. Its coroutine reads one value per blend shape each frame and skips ahead between
 * frames. When the values run out, it clears the queue and zeroes every weight. Start must run
 * first, because it creates the list and the renderer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UniLipSync : MonoBehaviour
{
    private const string TAG = "obralin--unity-->UniLipSync-->";

    SkinnedMeshRenderer skinnedMeshRenderer;

    List<string> m_blendShapeList;
    int jawOpenIndex = -1;
    int mouthFunnelIndex = -1;
    int mouthPuckerIndex = -1;
    int mouthShrugLowerIndex = -1;

    string jawOpen = "jawOpen";
    string mouthFunnel = "mouthFunnel";
    string mouthPucker = "mouthPucker"; 
    string mouthShrugLower = "mouthShrugLower";

    List<float> ipxList;

    void Start()
    {
        LogUtils.d(TAG, "unilipsync start");
        // Keeps the last child renderer that has blend shapes, since later matches overwrite
        // earlier ones. If none has any, skinnedMeshRenderer stays null.
        SkinnedMeshRenderer[] meshList = this.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer mesh in meshList)
        {
            int count = mesh.sharedMesh.blendShapeCount;
            if (count > 0)
            {
                skinnedMeshRenderer = mesh;
            }
        }
        m_blendShapeList = SetBlendShape();
        ipxList = new List<float>();
    }


    private List<string> SetBlendShape()
    {
        LogUtils.d(TAG, "SetBlendShape");
        int maxCount = skinnedMeshRenderer.sharedMesh.blendShapeCount;
        List<string> list = new List<string>();
        for (int i = 0; i < maxCount; i++)
        {
            string name = skinnedMeshRenderer.sharedMesh.GetBlendShapeName(i);
            // Matches by substring, so when several names contain a key, the highest index wins.
            if (name.Contains(jawOpen))
            {
                jawOpenIndex = i;
            }
            if (name.Contains(mouthFunnel))
            {
                mouthFunnelIndex = i;
            }
            if (name.Contains(mouthPucker))
            {
                mouthPuckerIndex = i;
            }
            if (name.Contains(mouthShrugLower))
            {
                mouthShrugLowerIndex = i;
            }
            list.Add(name);
        }
        // The ordinal sort means list positions need not match mesh indices, so callers map names
        // back with GetBlendShapeIndex.
        list.Sort(
         (x, y) => string.Compare(x, y, System.StringComparison.Ordinal)
         );
        return list;
    }
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="list"></param>
    public void SetLipDataList(List<float> list)
    {
        // Appends to the pending values rather than replacing them.
        ipxList.AddRange(list);
    }
    /// <summary>
    /// 增加数据
    /// </summary>
    /// <param name="f"></param>
    public void AddLipData(float f)
    {
        ipxList.Add(f);
    }

    /// <summary>
    /// 清数据 并且重置blendshape
    /// </summary>
    public void ClearList()
    {
        LogUtils.d(TAG, "===ClearList===");
        ipxList.Clear();
        int maxCount = skinnedMeshRenderer.sharedMesh.blendShapeCount;
        for (int i = 0; i < maxCount; i++)
        {
            int index = skinnedMeshRenderer.sharedMesh.GetBlendShapeIndex(m_blendShapeList[i]);
            skinnedMeshRenderer.SetBlendShapeWeight(index, 0f);
        }
    }
    
    public void StartShowLip()
    {
        LogUtils.d(TAG, "--StartShowLip----->" + ipxList.Count);
        StartCoroutine(ReadBlendShpae());
    }

    IEnumerator ReadBlendShpae()
    {
        int blendShapeCount =
               skinnedMeshRenderer.sharedMesh.blendShapeCount;//通过sharedMesh.blendShapeCount可以得到一共有多少个blendshape
        // The count is captured once, so values added after the coroutine starts are not read in
        // this run.
        int ipxCount = ipxList.Count;

        int allCount = 0;

        while (true)
        {
            // Each sorted blend shape position consumes one value, even when that shape is not a
            // mouth shape and gets weight 0.
            for (int i = 0; i < blendShapeCount; i++)
            {
                if (allCount >= ipxCount)
                {
                    ClearList();
                    yield break;
                }

                int index = skinnedMeshRenderer.sharedMesh.GetBlendShapeIndex(m_blendShapeList[i]);
                if ( index == jawOpenIndex ||  index == mouthFunnelIndex || index == mouthPuckerIndex || index == mouthShrugLowerIndex)
                {
                    // Scales the value to a weight, for example 0.5 * 100 * 0.8 = 40.
                    skinnedMeshRenderer.SetBlendShapeWeight(index, ipxList[allCount]*100*0.8f);
                }
                else
                {
                    skinnedMeshRenderer.SetBlendShapeWeight(index, 0);
                }
                allCount++;
            } 
            yield return AssetItemCoroutineUtils.endOfFrame;
            // Skips 66 more values after each frame, so with 10 blend shapes each frame advances
            // 76 entries.
            allCount += 66;
            if (allCount >= ipxCount)
            {
                ClearList();
                yield break;
            }
        }

    }
    void Update()
    {

    }
}
