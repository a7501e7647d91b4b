/*
 * Sets the global shader LOD cap from the inspector value and hides the cursor on start.
 */
using UnityEngine;

public class GlobalConfig : MonoBehaviour {

    public int shaderLOD = 1000;
    void Start()
    {
        Shader.globalMaximumLOD = shaderLOD;
        Cursor.visible = false;
    }
}
