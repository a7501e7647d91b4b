/*
 * An event payload reporting that a model's animation started or ended, with type ANIMATION_START
 * (1) or ANIMATION_END (2); type defaults to start and both names default to empty strings.
 */
using ModelAnimation;
using UnityEngine;

namespace ModelAnimation {
    public class AnimationUniEvent : Manager.EventManager.UniEvent {
        public const int ANIMATION_START = 1;
        public const int ANIMATION_END = 2;

        public int type = ANIMATION_START;
        public string modelName = string.Empty;
        public string animationName = string.Empty;
    }
}
