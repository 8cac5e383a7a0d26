// Stand-in for UnityEngine.Animations.ParentConstraint (the Unity engine is not available here): its sources, weights and offsets as
// data; the constrained transform is not moved (no animation system here).
using System.Collections.Generic;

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
    }
}
