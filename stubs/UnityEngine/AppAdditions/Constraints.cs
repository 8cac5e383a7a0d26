// Stand-in for UnityEngine.Animations.ScaleConstraint (the Unity engine is not available here): its sources as data, as the
// ParentConstraint stand-in keeps them; the constrained transform is not scaled (no animation system here).
using System.Collections.Generic;

namespace UnityEngine.Animations
{
    public sealed partial class ScaleConstraint : Behaviour
    {
        private readonly List<ConstraintSource> sources = new List<ConstraintSource>();

        public bool constraintActive { get; set; }
        public int sourceCount => sources.Count;

        public int AddSource(ConstraintSource source)
        {
            sources.Add(source);
            return sources.Count - 1;
        }

        public void RemoveSource(int index) => sources.RemoveAt(index);
    }
}
