// Stand-in for UnityEngine.Animator and RuntimeAnimatorController (the Unity engine is not available here): the Animator keeps the triggers,
// bools and floats set on it; no clip is played, but a trigger that leads to a state of the controller leaves the pose that state's clip
// ends on (an object switched on or off, a panel moved) on the next frame, and is then consumed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class RuntimeAnimatorController : Object
    {
        internal readonly Dictionary<int, Action<Animator>> clipEndByTrigger = new Dictionary<int, Action<Animator>>();

        /// <summary>A controller whose states, entered by these triggers, leave the animated object as their clip ends.</summary>
        public RuntimeAnimatorController(params (string trigger, Action<Animator> clipEnd)[] states)
        {
            foreach (var (trigger, clipEnd) in states) clipEndByTrigger[Animator.StringToHash(trigger)] = clipEnd;
        }
    }

    public partial class Animator : Behaviour
    {
        private readonly HashSet<int> triggers = new HashSet<int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            triggers.Add(id);
            if (runtimeAnimatorController != null && runtimeAnimatorController.clipEndByTrigger.TryGetValue(id, out Action<Animator> clipEnd))
                Engine.NextFrame(() =>
                {
                    if (this && triggers.Remove(id)) clipEnd(this);
                });
        }

        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => triggers.Remove(id);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => bools[id] = value;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => floats[id] = value;
    }

    public static partial class Engine
    {
        /// <summary>Runs the work at the start of the next frame, with the other work posted to the main thread.</summary>
        internal static void NextFrame(Action work) => posted.Enqueue((_ => work(), null));
    }
}
