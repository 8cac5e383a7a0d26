/*
 * Describes a skinned mesh by mesh and material names, and links its skeleton through a root bone
 * id and an array of bone object ids.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using LANMERIA;
using UnityEngine;
using FenveNix.NFTCommon.Data;

namespace FenveNix.NFTCommon.Data
{
    public class SkinnedMeshData : ComponentData
    {
        public List<string> MaterialNames { get; set; }
      
        public string MeshName { get; set; }

        public int RootBoneObjectId { get; set; }
      
        public int[] BonesObjectIds { get; set; }
    }
}
