/*
 * Each frame, also in edit mode, sets global shader values from this object's reversed facing
 * direction and two inspector colours.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ToonLight : MonoBehaviour {

    public Color lightColor = Color.white;
    public Color ambientColor = Color.gray;

    void Update()
    {
        Shader.SetGlobalVector("_ToonLightDir", -transform.forward);
        Shader.SetGlobalColor("_ToonlightColor", lightColor);
        Shader.SetGlobalColor("_ToonAmbientColor", ambientColor);
    }
}
