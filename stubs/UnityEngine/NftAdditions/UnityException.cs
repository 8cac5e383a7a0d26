// Stand-in for UnityEngine.UnityException (the Unity engine is not available here).
using System;

namespace UnityEngine
{
    public partial class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
