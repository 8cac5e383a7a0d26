// Stand-in for UnityEngine.Animations.ParentConstraint (the Unity engine is not available here): its sources, weights and offsets as
// data; each frame after Update an active constraint puts its object at its sources' weighted place, turned as its first
// source (with the offsets), as Unity's constraints do.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Animations
{
    public partial struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }
        public float weight { get; set; }
    }

    public sealed partial class ParentConstraint : Behaviour
    {
        private readonly List<ConstraintSource> sources = new List<ConstraintSource>();

        public int sourceCount => sources.Count;
        public float weight { get; set; } = 1f;
        public bool constraintActive { get; set; }
        public bool locked { get; set; }
        public Vector3[] translationOffsets { get; set; } = new Vector3[0];
        public Vector3[] rotationOffsets { get; set; } = new Vector3[0];

        public int AddSource(ConstraintSource source)
        {
            sources.Add(source);
            return sources.Count - 1;
        }

        public void RemoveSource(int index) => sources.RemoveAt(index);
        public ConstraintSource GetSource(int index) => sources[index];
        public void SetSource(int index, ConstraintSource source) => sources[index] = source;

        /// <summary>The engine's constraint pass: every active parent and scale constraint follows its sources.</summary>
        internal static void EvaluateAll()
        {
            foreach (ParentConstraint c in Object.FindObjectsOfType<ParentConstraint>()) c.Evaluate();
            foreach (ScaleConstraint c in Object.FindObjectsOfType<ScaleConstraint>()) c.Evaluate();
        }

        private void Evaluate()
        {
            List<int> live = Enumerable.Range(0, sources.Count).Where(i => sources[i].sourceTransform != null && sources[i].weight > 0f).ToList();
            if (!constraintActive || !enabled || live.Count == 0) return;
            Vector3 position = Vector3.zero;
            float total = 0f;
            foreach (int i in live)
            {
                Transform s = sources[i].sourceTransform;
                position += s.TransformPoint(i < translationOffsets.Length ? translationOffsets[i] : Vector3.zero) * sources[i].weight;
                total += sources[i].weight;
            }
            Transform first = sources[live[0]].sourceTransform;
            Quaternion rotation = first.rotation * Quaternion.Euler(live[0] < rotationOffsets.Length ? rotationOffsets[live[0]] : Vector3.zero);
            transform.SetPositionAndRotation(Vector3.Lerp(transform.position, position / total, weight), Quaternion.Slerp(transform.rotation, rotation, weight));
        }
    }
}
