using UnityEngine;

/// <summary>
/// Band levels of the audio playing on its object (Levels) and their running means (MeanLevels),
/// read by Visualizer to move the mouth. Each frame the spectrum of the object's AudioSource (or
/// one below it) is split into four speech bands; a band's level is its loudest bin and its mean
/// follows the level smoothly, so the mouth does not flicker.
/// </summary>
public class AudioSpectrum : MonoBehaviour
{
    private const int SAMPLE_COUNT = 256;

    /// <summary>
    /// Band edges in Hz: 0 low voice, 1 vowels, 2 upper formants, 3 sibilants.
    /// </summary>
    private static readonly float[] BAND_EDGES = { 80f, 300f, 1000f, 2500f, 6000f };

    /// <summary>
    /// How fast a mean follows its level, per second.
    /// </summary>
    [SerializeField]
    private float m_meanSpeed = 10f;

    private float[] m_rawSpectrum = new float[SAMPLE_COUNT];
    private float[] m_levels = new float[BAND_EDGES.Length - 1];
    private float[] m_meanLevels = new float[BAND_EDGES.Length - 1];
    private AudioSource m_audioSource;

    public float[] Levels
    {
        get { return m_levels; }
    }

    public float[] MeanLevels
    {
        get { return m_meanLevels; }
    }

    void Update()
    {
        if (m_audioSource == null)
        {
            m_audioSource = GetComponent<AudioSource>();
            if (m_audioSource == null)
            {
                m_audioSource = GetComponentInChildren<AudioSource>();
            }
        }

        if (m_audioSource != null && m_audioSource.isPlaying)
        {
            m_audioSource.GetSpectrumData(m_rawSpectrum, 0, FFTWindow.BlackmanHarris);
        }
        else
        {
            System.Array.Clear(m_rawSpectrum, 0, m_rawSpectrum.Length);
        }

        // The bins cover 0 .. half the clip's sample rate evenly.
        int sampleRate = m_audioSource != null && m_audioSource.clip != null ? m_audioSource.clip.frequency : 44100;
        float binWidth = sampleRate * 0.5f / SAMPLE_COUNT;
        float follow = 1f - Mathf.Exp(-m_meanSpeed * Time.deltaTime);
        for (int band = 0; band < m_levels.Length; band++)
        {
            int from = Mathf.Clamp((int)(BAND_EDGES[band] / binWidth), 0, SAMPLE_COUNT - 1);
            int to = Mathf.Clamp((int)(BAND_EDGES[band + 1] / binWidth), from + 1, SAMPLE_COUNT);
            float level = 0f;
            for (int i = from; i < to; i++)
            {
                level = Mathf.Max(level, m_rawSpectrum[i]);
            }
            m_levels[band] = level;
            m_meanLevels[band] += (level - m_meanLevels[band]) * follow;
        }
    }
}
