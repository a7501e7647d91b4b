/*
 * Makes the main camera also render a depth texture, keeping its other depth modes.
 */
using UnityEngine;

public class DecalCameraModel : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Camera.main.depthTextureMode = Camera.main.depthTextureMode | DepthTextureMode.Depth;
    }
}
