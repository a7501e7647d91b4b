/// <summary>
/// An empty class whose only member is a public parameterless constructor that does nothing.
/// </summary>
public class JceGenerator
{
    public JceGenerator()
    {
    }
}
