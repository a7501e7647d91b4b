/*
 * Describes one animation clip by id, track index, name and loop flag, and turns it into an object
 * of a Java bridge class through Unity's Android JNI wrappers, so it only works on Android with
 * that class present. fillClipInfo builds and converts a new instance in one call, while
 * refreshClipInfo updates an existing instance in place.
 */
using UnityEngine;

public class ClipInfo {
    public int Id { set; get; }

    public int TrackIndex { set; get; }

    public string AnimationName { set; get; }

    public bool Loop { set; get; }

    /// <summary>
    /// Creates the Java object through the class's static create method, then sets its fields one
    /// by one by name; these names must match the Java fields exactly.
    /// </summary>
    public AndroidJavaObject ToAndroidJavaObject() {
        var classClipInfo = new AndroidJavaClass("com.tencent.aimda.unity.bridge.ClipInfo");
        var ret = classClipInfo.CallStatic<AndroidJavaObject>("create");
        ret.Set("id", Id);
        ret.Set("trackIndex", TrackIndex);
        ret.Set("animationName", AnimationName);
        ret.Set("loop", Loop);
        return ret;
    }

    // 填充clipInfo
    public static AndroidJavaObject fillClipInfo(AnimationClip te) {
        var clipInfo = new ClipInfo();
        // With a null clip the properties keep their defaults, so the Java object gets id 0, track
        // 0, loop false and a null name, unlike refreshClipInfo, which sets an empty name.
        if (te != null) {
            clipInfo.Id = te.GetHashCode();
            clipInfo.AnimationName = te.name;
            clipInfo.TrackIndex = 0;
            clipInfo.Loop = te.isLooping;
        }

        return clipInfo.ToAndroidJavaObject();
    }

    // 填充clipInfo
    public void refreshClipInfo(AnimationClip te) {
        // Track index is fixed at 0 for every clip, and the id comes from the clip's hash code.
        if (te != null) {
            Id = te.GetHashCode();
            AnimationName = te.name;
            TrackIndex = 0;
            Loop = te.isLooping;
        } else {
            Id = 0;
            AnimationName = string.Empty;
            TrackIndex = 0;
            Loop = false;
        }
    }
}
