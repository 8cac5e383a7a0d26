/*
 * Carries a renderer's materials as an array of material name strings on a component record.
 */
using Cysharp.Threading.Tasks;
using LANMERIA;
using UnityEngine;
using FenveNix.NFTCommon.Data;

namespace FenveNix.NFTCommon.Data
{
    public class MeshRendererData : ComponentData
    {
        public string[] MaterialNames
        {
            get; 
            set;
        }
    }
}
