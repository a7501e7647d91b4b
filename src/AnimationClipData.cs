/*
 * A ScriptableObject asset, creatable from the Unity Create menu, that stores a list of animation
 * clips and returns that same list on request.
 */
using System.Collections.Generic;
using UnityEngine;


//自定义序列化类，写入ScriptableObject的类文件
[CreateAssetMenu]
public class AnimationClipData : ScriptableObject {
    // 动画信息列表
    public List<AnimationClip> Animations;

    public List<AnimationClip> GetAnimationClipList() {
        return Animations;
    }
}
