// Stand-in for Unity's animation components (Animator, AnimatorStateInfo, StateMachineBehaviour, legacy Animation
// and AnimationState) and for AnimationCurve/Keyframe. Nothing moves: an Animator keeps the parameters and the state
// the code sets (triggers, bools, integers, the state played) and counts the played state's time as it
// would run; there is no controller, so a state has no motion and lasts 1 s, as an empty state does in Unity.
// The clips' events are scene data: the host's scene table declares what a trigger's or state's clip does after how
// long (AddClipEvent), and the animator does it on simulated time while it is active, as Unity fires clip events.
// A curve is evaluated as Unity does, by cubic Hermite interpolation between its keys with their tangents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal const float StateLength = 1f;

        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<(string name, float time, Action action)> clipEvents = new List<(string, float, Action)>();
        string state = "";
        float enteredAt, startTime;

        /// <summary>For the host's scene table (not Unity's API): what the clip that the trigger or state of this name
        /// plays does, time seconds after it starts (an animation event calling a method, or a property it keys).</summary>
        public void AddClipEvent(string triggerOrState, float time, Action action) { clipEvents.Add((triggerOrState, time, action)); }

        void StartClip(string name)
        {
            foreach (var e in clipEvents)
                if (e.name == name)
                    Engine.After(e.time, () => { if (isActiveAndEnabled) e.action(); });
        }

        public void SetTrigger(string name) { triggers.Add(name); StartClip(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        public void Play(string stateName) { Play(stateName, 0, 0); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName ?? "";
            startTime = normalizedTime;
            enteredAt = Time.time;
            StartClip(state);
        }

        /// <summary>Blends into the state over the given share of its length; nothing moves, so the state starts at once.</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, 0, 0); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(state, startTime + (Time.time - enteredAt) / StateLength);
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;
        readonly float time;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName;
            time = normalizedTime;
        }

        public bool IsName(string name) => stateName == name;
        public float normalizedTime => time;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>The legacy animation component: its named states hold the time the code sets.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
                return s;
            }
        }

        /// <summary>Applies the states' times to the object; nothing moves here.</summary>
        public void Sample() { }
    }

    public sealed class AnimationState
    {
        public float time { get; set; }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        /// <summary>The curve's value at time: the first or last key's value outside them, else the Hermite segment.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            Keyframe last = keys[keys.Length - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (keys[i].time < time) i++;
            Keyframe a = keys[i - 1], b = keys[i];
            float dt = b.time - a.time;
            if (dt <= 0) return b.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
                 + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }
}
