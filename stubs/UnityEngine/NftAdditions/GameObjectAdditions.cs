// Stand-in additions for UnityEngine.GameObject (the Unity engine is not available here): component lookup by Type.
using System;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return component != null;
        }
    }
}
