/// <summary>
/// Input component model with no fields; a whole-model change only writes a debug log.
/// </summary>
public class InputComponentModel : IComponentModel<InputComponentModel>
{
    public InputComponentModel()
    {
    }

    public override void OnValueChanged(InputComponentModel oldValue, InputComponentModel newValue)
    {
        LogUtils.d("xkq debug unity CameraComponentModel OnValueChanged");
    }
}
