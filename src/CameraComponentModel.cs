/*
 * Holds a camera's settings as bindable values: clear flags, background colour, culling mask,
 * field of view, depth and clip planes. A whole-model change only writes a debug log.
 */
using UnityEngine;

public class CameraComponentModel : IComponentModel<CameraComponentModel>
{
    public BindableValue<int> clearFlags;
    public BindableValue<Color> bgColor;
    public BindableValue<int> cullingMask;
    public BindableValue<float> fov;
    public BindableValue<float> depth;
    public BindableValue<float> farClipPlane;
    public BindableValue<float> nearClipPlane;

    public CameraComponentModel()
    {
    }

    public override void OnValueChanged(CameraComponentModel oldValue, CameraComponentModel newValue)
    {
        LogUtils.d("xkq debug unity CameraComponentModel OnValueChanged");
    }
}
