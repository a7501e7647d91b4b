/// <summary>
/// Holds three animation state names as string constants for use with the animator.
/// </summary>
public class AnimatorContant {
    public const string ANIMATION_IDLE = "idle";
    public const string ANIMATION_BASIC = "basic";
    public const string ANIMATION_SCENE = "scene_stand01";
}
