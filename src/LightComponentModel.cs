/*
 * Holds a light's type, colour and culling mask as bindable values; a whole-model change only
 * writes a debug log.
 */
using UnityEngine;

public class LightComponentModel : IComponentModel<LightComponentModel>
{
    public BindableValue<int> type;
    public BindableValue<Color> color;
    public BindableValue<int> cullingMask;

    public LightComponentModel()
    {
    }

    public override void OnValueChanged(LightComponentModel oldValue, LightComponentModel newValue)
    {
        LogUtils.d("xkq debug unity LightComponentModel OnValueChanged");
    }
}
