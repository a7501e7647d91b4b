/// <summary>
/// Empty abstract base that BindableValue derives from; it declares no members.
/// </summary>
public abstract class IBindable
{
}
