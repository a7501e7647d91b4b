/*
 * Animates face blend shapes from per-frame expression data that arrives in chunks.
 * SetBlendShapeData starts a new sequence when isFirst is true, or appends frames to the current
 * one, scaling the first 52 values of each frame by 100. Update turns elapsed real time into a
 * frame index at 60 frames per second and applies that frame. After the last frame it holds that
 * frame and clears the sequence.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleControllerQuickx52 : MonoBehaviour
{
    //Quickx52
    private Dictionary<string, int> dicBlendShapes;
    [SerializeField] private SkinnedMeshRenderer m_faceMeshRender;
    // TTS相关
    private float m_startSpeechTime;
    private int m_totalFrame = 0;
    private int m_totalDim = 0;
    /// <summary>
    /// Stored frames, each already scaled by 100; read by index in ApplyBlendShapeAndHeadRotation.
    /// </summary>
    private List<double[]> m_ttsAudioMesh;

    private const int EXPRESSION_DIM = 52;

    void Start()
    {
        dicBlendShapes = new Dictionary<string, int>();
    }

    public void SetBlendShapeData(int totalFrame, int totalDim, float[][] ttsAudioMesh, bool isFirst, bool isEnd)
    {
        Debug.LogFormat("SetBlendShapeData {0} {1} {2} {3}", totalFrame, totalDim, isFirst, isEnd);
        if (isFirst)
        {
            m_totalFrame = totalFrame;
            m_totalDim = totalDim;
            // Zero means timing has not started; Update sets the real start time on its first run
            // with frames.
            m_startSpeechTime = 0.0f;
            m_ttsAudioMesh = new List<double[]>();
        }
        else
        {
            // Appended chunks extend the running sequence without resetting its start time. isEnd
            // is only logged.
            m_totalFrame += totalFrame;
            m_totalDim = totalDim;
            if (m_ttsAudioMesh == null)
            {
                m_ttsAudioMesh = new List<double[]>();
            }
        }

        Vector3 rot = this.transform.localRotation.eulerAngles;
        for (int i = 0; i < totalFrame; i++)
        {
            // Arrays are sized by totalDim but only the first 52 values are filled, so totalDim
            // and each input row must have at least 52 entries.
            double[] targetArray = new double[m_totalDim];
            for (int d = 0; d < EXPRESSION_DIM; d++)
            {
                targetArray[d] = ttsAudioMesh[i][d] * 100;
            }
            m_ttsAudioMesh.Add(targetArray);
        }
    }

    void Update()
    {
        if (m_totalFrame <= 0)
        {
            return;
        }

        // A start time of exactly 0 also marks "not started", which is why reset paths write 0.0f.
        if (m_startSpeechTime == 0)
            m_startSpeechTime = Time.realtimeSinceStartup;

        // At 60 frames per second, 1.5 seconds after start gives frame 90.
        int frame = (int)((Time.realtimeSinceStartup - m_startSpeechTime) * 60);
        if (frame < m_totalFrame)
        {
            ApplyBlendShapeAndHeadRotation(frame);
        }
        else
        {
            // Past the end, the last frame stays applied before the data is cleared, so the face
            // holds its final pose.
            ApplyBlendShapeAndHeadRotation(m_totalFrame - 1);
            m_totalFrame = 0;
            m_ttsAudioMesh.Clear();
            m_startSpeechTime = 0.0f;
        }
    }

    private void ApplyBlendShapeAndHeadRotation(int frame)
    {
        double[] arrValue = m_ttsAudioMesh[frame];
        for (int b = 0; b < EXPRESSION_DIM; b++)
        {
            // Stored values are already ×100; ×0.27 makes the final weight 27 times the raw input.
            // Example: 0.5 → 50 stored → 13.5 weight.
            m_faceMeshRender.SetBlendShapeWeight(b, (float)arrValue[b] * 0.27f);
        }
    }
}
