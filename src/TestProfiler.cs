/*
 * Once at Start, logs each loaded Texture's name and runtime memory size in bytes, including
 * textures the scene does not use.
 */
using UnityEngine;
using UnityEngine.Profiling;

public class TestProfiler : MonoBehaviour
{
    void Start()
    {
        Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture));
        for (int i = 0; i < textures.Length; i++)
        {
            long size = Profiler.GetRuntimeMemorySizeLong(textures[i]);
            UnityEngine.Debug.Log(textures[i].name + ": " + size);
        }
    }

    void Update()
    {
    }
}
