// Stand-in for the engine's animation types: Animator (a small state machine run by the frame
// loop), RuntimeAnimatorController, AnimatorOverrideController, AnimationClip and its events,
// AnimatorStateInfo, StateMachineBehaviour, IK enums. Nothing is posed; clip time advances and
// clip events are sent by function name to the GameObject's components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
    public enum HumanBodyBones { LeftFoot = 5, RightFoot = 6, LeftHand = 17, RightHand = 18 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public AnimatorClipInfo animatorClipInfo { get; internal set; }

        internal AnimationEvent CopyFor(AnimationClip clip) => new AnimationEvent
        {
            time = time, functionName = functionName, stringParameter = stringParameter, floatParameter = floatParameter,
            intParameter = intParameter, objectReferenceParameter = objectReferenceParameter,
            animatorClipInfo = new AnimatorClipInfo(clip)
        };
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        /// <summary>
        /// Unlike Unity, where AnimationClip.length is a read-only property taken from the clip
        /// itself, here it is a plain field that defaults to 1 second, so callers and asset readers
        /// set it directly.
        /// </summary>
        public float length = 1f;
        public WrapMode wrapMode;

        public bool isLooping => wrapMode == WrapMode.Loop;
        public AnimationEvent[] events
        {
            get => eventList.ToArray();
            set { eventList.Clear(); if (value != null) eventList.AddRange(value); }
        }
        public void AddEvent(AnimationEvent evt) { if (evt != null) eventList.Add(evt); }
    }

    public struct AnimatorClipInfo
    {
        readonly AnimationClip clipValue;
        internal AnimatorClipInfo(AnimationClip clip) { clipValue = clip; }
        public AnimationClip clip => clipValue;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float stateLength, stateTime;

        public bool IsName(string name) => name == stateName || name == "Base Layer." + stateName;
        /// <summary>
        /// This stub's Animator wraps stateTime back into the clip when a looping state passes its
        /// end, so normalizedTime stays below 1 for looping clips, whereas in Unity its integer
        /// part counts completed loops; a non-looping clip past its end still goes above 1 here,
        /// e.g. length 2 and time 2.5 give 1.25.
        /// </summary>
        public float normalizedTime => stateLength > 0 ? stateTime / stateLength : 0f;
    }

    public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

    public sealed class AnimatorCondition
    {
        public string parameter;
        public AnimatorConditionMode mode;
        public float threshold;
    }

    /// <summary>One state of the single layer: its name and the clip it plays.</summary>
    public sealed class AnimatorState
    {
        public string name;
        public AnimationClip motion;
        public float speed = 1f;
    }

    /// <summary>From a state (null: any state) to another; with exit time it is taken when the clip ends.</summary>
    public sealed class AnimatorStateTransition
    {
        public string from;
        public string to;
        public bool hasExitTime;
        public List<AnimatorCondition> conditions = new List<AnimatorCondition>();
    }

    /// <summary>The states, transitions and behaviours of a controller; the first state is the default.
    /// Its plain form is filled by the asset readers (see AssetFiles).</summary>
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        public List<AnimatorStateTransition> transitions = new List<AnimatorStateTransition>();
        public List<string> behaviourTypes = new List<string>();


        internal virtual RuntimeAnimatorController Root => this;
        internal virtual AnimationClip ClipFor(string state) => states.FirstOrDefault(s => s.name == state)?.motion;
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<AnimationClip, AnimationClip> overrides = new Dictionary<AnimationClip, AnimationClip>();
        RuntimeAnimatorController baseController;

        public AnimatorOverrideController(RuntimeAnimatorController controller) { baseController = controller; name = controller?.name ?? ""; }

        internal override RuntimeAnimatorController Root => baseController?.Root ?? this;

        // The original clip (in the base controller) whose name or identity matches.
        AnimationClip Original(string clipName) => Root.states.Select(s => s.motion).FirstOrDefault(c => c != null && c.name == clipName);

        public AnimationClip this[string name]
        {
            get { AnimationClip o = Original(name); return o == null ? null : this[o]; }
            set { AnimationClip o = Original(name); if (o != null) this[o] = value; }
        }
        public AnimationClip this[AnimationClip clip]
        {
            get => clip != null && overrides.TryGetValue(clip, out AnimationClip c) ? c : baseController is AnimatorOverrideController b ? b[clip] : clip;
            set { if (clip == null) return; if (value == null) overrides.Remove(clip); else overrides[clip] = value; }
        }

        internal override AnimationClip ClipFor(string state)
        {
            AnimationClip original = Root.states.FirstOrDefault(s => s.name == state)?.motion;
            return original == null ? null : this[original];
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        /// <summary>
        /// This stub's Animator only ever calls OnStateEnter, OnStateUpdate and OnStateExit, so
        /// OnStateMove and OnStateIK never run here, unlike Unity, which calls them during its
        /// root-motion and IK passes.
        /// </summary>
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> live = new List<Animator>();
        static bool hooked;

        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        RuntimeAnimatorController controller;
        List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        string current, pending;
        float stateTime, pendingTime;
        bool fresh;

        public float speed = 1f;

        public Animator()
        {
            lock (live)
            {
                live.Add(this);
                if (!hooked) { hooked = true; EngineLoop.AfterFrame += TickAll; }
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                RuntimeAnimatorController oldRoot = controller?.Root;
                controller = value;
                if (value == null) { current = pending = null; behaviours.Clear(); return; }
                if (oldRoot != value.Root)
                {
                    current = pending = null;
                    behaviours = value.Root.behaviourTypes.Select(CreateBehaviour).Where(b => b != null).ToList();
                }
            }
        }

        static StateMachineBehaviour CreateBehaviour(string typeName)
        {
            Type t = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => { try { return a.GetType(typeName); } catch { return null; } })
                .FirstOrDefault(x => x != null && typeof(StateMachineBehaviour).IsAssignableFrom(x));
            if (t == null) { Debug.LogWarning("Animator: unknown StateMachineBehaviour " + typeName); return null; }
            return (StateMachineBehaviour)Activator.CreateInstance(t, true);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour => behaviours.OfType<T>().FirstOrDefault();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetInteger(string name, int value) => ints[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => ints[id] = value;
        public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;

        // Play and cross-fades take effect on the next animator update, as in the engine.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            // The layer argument is ignored because the stub has a single layer, unlike Unity,
            // which plays the state on the layer given.
            pending = stateName;
            float len = controller?.ClipFor(stateName)?.length ?? 0f;
            pendingTime = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime * len;
        }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTime = 0f)
        {
            // The transition duration and layer are ignored: the state is entered outright on the
            // next update with no blend, unlike Unity, which cross-fades over
            // fixedTransitionDuration seconds.
            pending = stateName;
            pendingTime = fixedTime;
        }

        AnimationClip CurrentClip => current == null ? null : controller?.ClipFor(current);

        /// <summary>
        /// layerIndex is ignored, so every index reports the one layer's state, unlike Unity, which
        /// reports the layer asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip clip = CurrentClip;
            return new AnimatorStateInfo
            {
                stateName = current, stateLength = clip?.length ?? 0f, stateTime = stateTime
            };
        }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = CurrentClip;
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(clip) };
        }

        // IK and look-at targets are taken and dropped: no skeleton is posed.
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public void SetLookAtPosition(Vector3 position) { }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { }

        // The bone is the descendant transform named after the HumanBodyBones value.
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            // Unity finds the bone through the humanoid avatar's bone mapping; here only transform
            // names decide, so a rig whose bones carry other names gives null.
            string bone = humanBoneId.ToString();
            foreach (Transform t in transform.SelfAndDescendants())
                if (t.name == bone || t.name.EndsWith(":" + bone) || t.name.EndsWith("_" + bone)) return t;
            return null;
        }

        static void TickAll()
        {
            Animator[] all;
            lock (live) { live.RemoveAll(a => a.destroyed); all = live.ToArray(); }
            foreach (Animator a in all)
            {
                if (a.owner == null || !a.enabled || !a.owner.activeInHierarchy || a.controller == null) continue;
                try { a.Tick(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e, a); }
            }
        }

        void Tick(float dt)
        {
            if (current == null && pending == null) pending = controller.Root.states.FirstOrDefault()?.name;
            if (pending != null) Enter(pending, pendingTime);
            if (current == null) return;

            AnimatorStateTransition now = FindTransition(false);
            if (now != null) { Enter(now.to, 0f); }

            AnimationClip clip = CurrentClip;
            float stateSpeed = controller.Root.states.FirstOrDefault(s => s.name == current)?.speed ?? 1f;
            float from = stateTime, to = stateTime + dt * speed * stateSpeed;
            float length = clip?.length ?? 0f;
            bool first = fresh;
            fresh = false;
            if (clip == null) { stateTime = to; return; }

            if (to < length)
            {
                FireEvents(clip, from, to, first);
                stateTime = to;
                UpdateBehaviours();
                return;
            }
            // The clip reached its end this frame.
            FireEvents(clip, from, length, first);
            if (destroyed) return;
            AnimatorStateTransition exit = FindTransition(true);
            if (exit != null)
            {
                Enter(exit.to, 0f);
                return;
            }
            if (clip.isLooping && length > 0f)
            {
                float rest = (to - length) % length;
                FireEvents(clip, 0f, rest, true);
                stateTime = rest;
            }
            else stateTime = to;
            UpdateBehaviours();
        }

        void UpdateBehaviours()
        {
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateUpdate(this, info, 0);
        }

        AnimatorStateTransition FindTransition(bool atExit)
        {
            foreach (AnimatorStateTransition t in controller.Root.transitions)
            {
                if (t.hasExitTime != atExit || (t.from != null && t.from != current)) continue;
                if (t.from == null && t.to == current) continue;
                if (!t.conditions.All(Holds)) continue;
                return t;
            }
            return null;
        }

        bool Holds(AnimatorCondition c)
        {
            int id = StringToHash(c.parameter);
            float v = ints.TryGetValue(id, out int i) ? i : 0f;
            bool flag = bools.TryGetValue(id, out bool b) && b;
            switch (c.mode)
            {
                case AnimatorConditionMode.If: return flag;
                case AnimatorConditionMode.IfNot: return !flag;
                case AnimatorConditionMode.Greater: return v > c.threshold;
                case AnimatorConditionMode.Less: return v < c.threshold;
                case AnimatorConditionMode.Equals: return v == c.threshold;
                case AnimatorConditionMode.NotEqual: return v != c.threshold;
                default: return false;
            }
        }

        void Enter(string state, float time)
        {
            pending = null;
            if (controller.Root.states.All(s => s.name != state))
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + state);
                return;
            }
            if (current != null)
            {
                AnimatorStateInfo old = GetCurrentAnimatorStateInfo(0);
                foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateExit(this, old, 0);
            }
            current = state;
            stateTime = time;
            fresh = true;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateEnter(this, info, 0);
        }

        // Events in (from, to], or [from, to] on the first update of a state.
        void FireEvents(AnimationClip clip, float from, float to, bool includeStart)
        {
            foreach (AnimationEvent e in clip.events.OrderBy(e => e.time))
            {
                bool due = includeStart ? e.time >= from && e.time <= to : e.time > from && e.time <= to;
                if (due) SendEvent(e.CopyFor(clip));
                if (destroyed || owner == null) return;
            }
        }

        void SendEvent(AnimationEvent e)
        {
            bool received = false;
            foreach (Component c in owner.GetComponents<Component>())
            {
                if (!(c is MonoBehaviour mb) || !mb.enabled) continue;
                MethodInfo m = FindEventMethod(mb.GetType(), e.functionName);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { EventArgument(ps[0].ParameterType, e) };
                try { m.Invoke(mb, args); }
                catch (TargetInvocationException x) { Debug.LogException(x.InnerException ?? x, mb); }
            }
            if (!received)
                Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + e.animatorClipInfo.clip.name + "' has no receiver!");
        }

        static MethodInfo FindEventMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) return m;
            }
            return null;
        }

        static object EventArgument(Type t, AnimationEvent e)
        {
            if (t == typeof(AnimationEvent)) return e;
            if (t == typeof(string)) return e.stringParameter;
            if (t == typeof(float)) return e.floatParameter;
            if (t == typeof(int)) return e.intParameter;
            if (typeof(Object).IsAssignableFrom(t)) return e.objectReferenceParameter;
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }
    }
}
