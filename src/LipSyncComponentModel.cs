/// <summary>
/// Holds the mouth renderer's name as a bindable value; whole-model changes are ignored.
/// </summary>
public class LipSyncComponentModel : IComponentModel<LipSyncComponentModel>
{
    public BindableValue<string> mouthRenderName;
    public LipSyncComponentModel()
    {
        
    }

    public override void OnValueChanged(LipSyncComponentModel oldValue, LipSyncComponentModel newValue)
    {
    }
    
}
