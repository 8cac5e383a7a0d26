// Stand-in for UnityEngine.Animations.ScaleConstraint (the Unity engine is not available here): its sources as data, as the
// ParentConstraint stand-in keeps them; each frame an active constraint gives its object its first source's world scale.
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

        internal void Evaluate()
        {
            Transform source = sources.Count > 0 ? sources[0].sourceTransform : null;
            if (!constraintActive || !enabled || source == null) return;
            Vector3 scale = source.lossyScale, parent = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
            transform.localScale = new Vector3(scale.x / parent.x, scale.y / parent.y, scale.z / parent.z);
        }
    }
}
