/*
 * Pairs a component and its type with its ComponentData and a flag that forces inclusion.
 */
using System;
using UnityEngine;

namespace FenveNix.NFTCommon
{
    public class ComponentToProcess
    {
        public Type           Type         { get; set; }
        public Component      Component    { get; set; }
        public Data.ComponentData ComponentData { get; set; }
        public bool           ForceInclude { get; set; }
    }
}
