/*
 * Moves the mouth each frame from the levels of an AudioSpectrum. In 3D mode, Start picks a
 * skinned mesh with blend shapes, SetBlendShape finds four mouth-shape indices by name, and
 * LateUpdate writes spectrum bands 0 to 3 onto them. In 2D mode only band 1 is used; it goes to
 * SetValue, which sets Live2D Cubism parameters on the model under meshRendererObj. Start reads
 * m_is2D, so Set2D must be called before it. SetRendererObj supplies meshRendererObj and the
 * spectrum.
 */
using ModelAnimation;
using System.Collections.Generic;
using System.Linq;
using Live2D.Cubism.Core;
using Live2D.Cubism.Framework;
using UnityEngine;

public class Visualizer : MonoBehaviour
{
    private const string TAG = "unity-->Visualizer ";

    [SerializeField] 
    AudioSpectrum spectrum;
	private int barCount;

    public GameObject meshRendererObj;
    private SkinnedMeshRenderer skinnedMeshRenderer;
    private ModelAnimator m_model;

    private CubismParameter[] m_cubismParameters;


	/// <summary>
	/// Each index stays -1 when no blend shape name contains its string; the same four strings are
	/// the Cubism parameter ids in 2D mode.
	/// </summary>
	private int jawOpenIndex = -1;
	private int mouthFunnelIndex = -1;
	private int mouthPuckerIndex = -1;
	private int mouthShrugLowerIndex = -1;
	private string jawOpen = "jawOpen";
	private string mouthFunnel = "mouthFunnel";
	private string mouthPucker = "mouthPucker";
	private string mouthShrugLower = "mouthShrugLower";

	//是否是2D模式
	private bool m_is2D;

	//采样index
	private int sampleIndex;

	private void Start()
	{
		LogUtils.d(TAG, "unilipsync start");
		if (m_is2D)
		{
			
		}
		else
		{
			SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();

			// If several child renderers have blend shapes, the last one found wins.
			foreach (SkinnedMeshRenderer item in skinnedMeshRenderers)
			{
				if (item.sharedMesh.blendShapeCount > 0)
				{
					skinnedMeshRenderer = item;
				}
			}

			SetBlendShape();
		}
		
	}

	/// <summary>
	/// 设置blendShape
	/// </summary>
	private void SetBlendShape()
	{
		LogUtils.d(TAG, "SetBlendShape");
		if (skinnedMeshRenderer == null)
			return;

		int sapeCount = skinnedMeshRenderer.sharedMesh.blendShapeCount;
		List<string> bsList = new List<string>();
		for (int i = 0; i < sapeCount; i++)
		{
			string bsName = skinnedMeshRenderer.sharedMesh.GetBlendShapeName(i);

			if (bsName.Contains(jawOpen))
            {
				jawOpenIndex = i;
			}

			if (bsName.Contains(mouthFunnel))
			{
				mouthFunnelIndex = i;
			}

			if (bsName.Contains(mouthPucker))
			{
				mouthPuckerIndex = i;
			}

			if (bsName.Contains(mouthShrugLower))
			{
				mouthShrugLowerIndex = i;
			}
			bsList.Add(bsName);
		}

		LogUtils.d(TAG, "bsList.Count = " + bsList.Count);
	}

	public void SetRendererObj(GameObject renderObj)
    {
		meshRendererObj = renderObj;
		spectrum = GetComponent<AudioSpectrum>();
	}

	/// <summary>
	/// 将snk频谱ui的脸部控制，转成live2d的脸部控制
	/// </summary>
	private float ParseValueForSNK(float v)
    {
		float aMax = 60;
		float aMin = -29;
		float bMax = 100;
		float bMin = 0;
		// Maps 0..100 linearly onto -29..60 with slope 0.89: 0 gives -29, 50 gives 15.5, and 100
		// gives 60.
		return ((aMax - aMin) / (bMax - bMin) * (v - bMin) + aMin);
    }

	public void Set2D(bool v)
    {
		m_is2D = v;
    }

	private void SetValue(int index, string paramName, float v)
	{
		//采样
		if (sampleIndex % 5 == 0)
		{
			//reset
			if (sampleIndex == 5)
			{
				// sampleIndex cycles from 0 to 5. The body runs at 0 or 5, and 5 is reset to 0
				// before the increment below, so the parameters change on every fifth call.
				sampleIndex = 0;
			}

			//-30 yuan
			float jawOpenShape = -30f;
			float mouthFunnelShape = -30f;
			float mouthPuckerShape = -30f;
			float mouthShrugLowerShape = -30f;

			//获取CubismParameter系数
			if(m_cubismParameters == null || m_cubismParameters.Length == 0)
            {
				// This return skips the increment, so the counter does not move and the next call
				// retries once meshRendererObj is set.
				if (meshRendererObj == null)
					return;

				var smr = meshRendererObj.FindCubismModel().Parameters;
				// Cached after the first lookup, and fetched again only while the array is null or
				// empty.
				m_cubismParameters = smr;
			}

			CubismParameter jawOpenParameter = m_cubismParameters.FindById(jawOpen);
			CubismParameter mouthFunnelParameter = m_cubismParameters.FindById(mouthFunnel);
			CubismParameter mouthPuckerParameter = m_cubismParameters.FindById(mouthPucker);
			CubismParameter mouthShrugLowerParameter = m_cubismParameters.FindById(mouthShrugLower);

			// valueSNK exceeds -28.5 once v is above about 0.56, since 0.89 × 0.56 − 29 ≈ −28.5;
			// quieter input closes every shape at -30.
			float valueSNK = ParseValueForSNK(v);

			//设置随机属性值
			if (valueSNK > -28.5f)
			{
				jawOpenShape = UnityEngine.Random.Range(-30f, 10f);
				mouthShrugLowerShape = UnityEngine.Random.Range(-30f, 10f);
				mouthPuckerShape = UnityEngine.Random.Range(-30f, 10f);
				mouthFunnelShape = UnityEngine.Random.Range(-30f, 10f);
			}
			else
            {
				jawOpenShape = -30;
				mouthFunnelShape = -30;
				mouthPuckerShape = -30;
				mouthShrugLowerShape = -30;
			}

			// The Unity bool check skips any id the model lacks, because FindById then returns
			// null.
			if (jawOpenParameter)
				jawOpenParameter.BlendToValue(CubismParameterBlendMode.Override, jawOpenShape);

			if (mouthFunnelParameter)
				mouthFunnelParameter.BlendToValue(CubismParameterBlendMode.Override, mouthFunnelShape);

			if (mouthPuckerParameter)
				mouthPuckerParameter.BlendToValue(CubismParameterBlendMode.Override, mouthPuckerShape);

			if (mouthShrugLowerParameter)
				mouthShrugLowerParameter.BlendToValue(CubismParameterBlendMode.Override, mouthShrugLowerShape);
		}

		sampleIndex++;
	}


	void LateUpdate()
    {
		// The mouth does not move while the current speech task is SLEEP.
		if (SpeechActionTaskManager.GetInstance().GetCurTaskType() == (int)SpeechActionType.SLEEP)
			return;
		if (!m_is2D)
		{
			if (skinnedMeshRenderer == null || skinnedMeshRenderer.sharedMesh.blendShapeCount <= 0)
				return;
		}
			

		if (spectrum == null)
			return;

		// Bands are counted from Levels but read from MeanLevels, so MeanLevels must be at least
		// as long; only bands 0 to 3 are used.
		barCount = spectrum.Levels.Length;

        for (int i = 0; i < barCount; i++)
        {
			float scale = 0;
			// Scaled by 1000, clamped to 0..100 and zeroed below 0.001: a mean level of 0.02 gives
			// 20, and 0.15 gives 100.
			scale = spectrum.MeanLevels[i] * 1000;

            float mouthFunnel = 0;
			float JawOpen = 0;
			if (scale > 100)
				scale = 100;
			else if (scale < 0.001f)
				scale = 0;

            if (i == 0)
            {
				if (scale > 30)
				{
					scale = 30;
				}
				mouthFunnel = scale;
				if (!m_is2D)
				{
					skinnedMeshRenderer.SetBlendShapeWeight(mouthFunnelIndex, mouthFunnel);
				}

			}

			if (i == 1)
			{
				if (mouthFunnel > 30)
				{
					JawOpen = 0;
				}
				else
                {
					// Jaw weight is 30% of the band-1 level, so at most 30. In 2D, the uncapped
					// 0..100 level goes to SetValue instead, matching ParseValueForSNK's input
					// range.
					JawOpen = scale * 0.3f;
				}
				if (!m_is2D)
				{
					skinnedMeshRenderer.SetBlendShapeWeight(jawOpenIndex, JawOpen);
				}
				else
				{
					SetValue(i, jawOpen, scale);
				}
			}

			if (i == 2)
			{
				if (!m_is2D)
				{
					skinnedMeshRenderer.SetBlendShapeWeight(mouthPuckerIndex, scale);
				}
				
			}
			if (i == 3)
			{
				if (!m_is2D)
				{
					skinnedMeshRenderer.SetBlendShapeWeight(mouthShrugLowerIndex, scale);
				}
				
			}

			

		}
	}
}
