/// <summary>
/// A back-key listener (UASceneManager walks them newest first); returning true consumes the key.
/// </summary>
public interface IKeventProcessor
{
    bool OnKeyEvent();
}
