using System;
using UnityEngine;

/// <summary>
/// Band levels of the audio playing on its object (Levels) and their running means (MeanLevels),
/// read by Visualizer to move the mouth. Belongs to a later issue.
/// </summary>
public class AudioSpectrum : MonoBehaviour
{
    public float[] Levels
    {
        get { throw new NotImplementedException(); }
    }

    public float[] MeanLevels
    {
        get { throw new NotImplementedException(); }
    }
}
