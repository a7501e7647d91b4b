/*
 * Plays a looping audio clip while animating a skinned mesh's blend shapes from a binary file of
 * 32-bit floats. Start reads every float from the file into ipxList and builds a list of the
 * mesh's blend-shape names in ordinal order. A click sets mflag, and the next Update starts or
 * restarts ReadBlendShpae. Each frame, that coroutine writes consecutive floats onto the shapes in
 * sorted-name order and then skips ahead in the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class TestBlendshape : MonoBehaviour
{
    [SerializeField]
    SkinnedMeshRenderer skinnedMeshRenderer;
    /// <summary>
    /// Raw float values read by Start, kept in file order.
    /// </summary>
    List<float> ipxList = new List<float>();
    [SerializeField]
    AudioSource m_audioSource;
    List<string> m_blendShapeList;
    /// <summary>
    /// Orders strings by character code, the same rule the sort in SetBlendShape uses.
    /// </summary>
    class StringComparer : IComparer<string>
    {
        public int Compare(string s1, string s2)
        {
            return string.Compare(s1, s2, StringComparison.Ordinal);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        FileStream filestream = new FileStream("/Users/devuser/workspace/项目相关文档资源等/demo-wav-fwh32-ipx59/000003.ipx59", FileMode.Open);
        int len = (int)(filestream.Length);
        byte[] byts = new byte[len];
        int r = filestream.Read(byts, 0, len);
        // i advances by 4 on each pass, the width of one float, so a 400-byte file gives 100
        // values.
        for (var i = 0; i < len; i += 3, i++)
        {
            float x = BitConverter.ToSingle(byts, i);
            ipxList.Add(x);
        }
        Debug.LogError("ipxList.Count-->" + ipxList.Count);
        filestream.Close();
        filestream.Dispose();
        // Replaces any serialized reference with the renderer on this object; SetBlendShape
        // depends on it being set.
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        m_blendShapeList = SetBlendShape();
    }

    List<string> SetBlendShape()
    {
        int b = skinnedMeshRenderer.sharedMesh.blendShapeCount;
        List<string> blendShapeList = new List<string>();
        for (int i = 0; i < b; i++)
        {
            blendShapeList.Add(skinnedMeshRenderer.sharedMesh.GetBlendShapeName(i));
        }
        // The ordinal sort gives a fixed, culture-independent order, and that order decides which
        // float drives which shape.
        blendShapeList.Sort((string x, string y) =>
        {
            return string.Compare(x, y, StringComparison.Ordinal);
        });
        return blendShapeList;
    }

    public void OnClickPlay()
    {
        mflag = true;
        m_audioSource.loop = true;
        m_audioSource.Play();
    }


    IEnumerator ReadBlendShpae()
    {
        int blendShapeCount = skinnedMeshRenderer.sharedMesh.blendShapeCount;

        int ipxCount = ipxList.Count;
        int i = 0;
        while (true)
        {
            for (int k = 0; k < blendShapeCount; k++)
            {
                if (i >= ipxCount)
                {
                    i = 0;
                }
                // Maps the sorted name back to the mesh's own blend-shape index.
                var blendShapeIndex = skinnedMeshRenderer.sharedMesh.GetBlendShapeIndex(m_blendShapeList[k]);
                // The value is scaled by 100 and then by 0.27, so 0.5 becomes a weight of 13.5.
                skinnedMeshRenderer.SetBlendShapeWeight(blendShapeIndex, ipxList[i] * 100 * 0.27f);
                i++;

            }
            yield return AssetItemCoroutineUtils.endOfFrame;
            // Each frame advances by blendShapeCount + 7 values. With 3 shapes, one frame reads
            // values 0, 1 and 2, and the next frame starts at 10. Because the wrap check also runs
            // inside the loop, a frame can span the end of the list and continue from 0.
            i += 7;
            if (i >= ipxCount)
            {
                i = 0;
            }
        }
    }
    bool mflag = false;
    Coroutine m_readCoroutine;
    private void Update()
    {
        if (mflag)
        {
            // Each click restarts the coroutine, stopping any that is already running.
            if (m_readCoroutine != null)
            {
                StopCoroutine(m_readCoroutine);
            }
            m_readCoroutine = StartCoroutine(ReadBlendShpae());
            mflag = false;
        }
    }
}
