/*
 * Exports a SkinnedMeshRenderer as its mesh and material names, its root bone ID and its bone
 * instance IDs. It also hands the shared mesh and each shared material to assetObject.
 */
using System;
using System.Collections.Generic;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenveNix.NFTFactory.Exporters
{
    public class SkinnedMeshRendererExporter : ComponentExporter<SkinnedMeshRenderer, SkinnedMeshData>
    {
        public override string TypeName() => "SkinnedMeshRenderer";
        public override string EngineType() => "Unity";

        public override SkinnedMeshData ExportData(SkinnedMeshRenderer component, AssetObject assetObject)
        {
            assetObject.AddToData(component.sharedMesh);
            foreach (var material in component.sharedMaterials)
            {
                assetObject.AddToData(material);
            }

            // MaterialNames keeps slot order, with String.Empty for null slots. A missing mesh
            // gives a null MeshName, and a missing root bone gives 0. BonesObjectIds follows the
            // renderer's bones order, which is the order the mesh's bone weights index into.
            var data = new SkinnedMeshData
            {
                InstanceId = component.GetInstanceID(),
                MaterialNames = component.sharedMaterials.ToList().ConvertAll(x => x != null ? x.name : string.Empty),
                MeshName = component.sharedMesh != null ? component.sharedMesh.name : null,
                RootBoneObjectId = component.rootBone != null ? component.rootBone.GetInstanceID() : 0,
                BonesObjectIds =  Array.ConvertAll(component.bones, x => x.GetInstanceID()),
            };

            return data;
        }
        
        /// <summary>
        /// Collects rootBone and all its descendants depth first, parent before children. For
        /// example, a root with children A (which has child A1) and B gives [root, A, A1, B].
        /// </summary>
        private static Transform[] BuildBonesArray(Transform rootBone)
        {
            var bonesList = new List<Transform>();
            ExtractBonesRecursively(rootBone, ref bonesList);

            return bonesList.ToArray();
        }
        
        /// <summary>
        /// Adds bone, then recurses into each child in sibling order; one list is shared across all
        /// the calls.
        /// </summary>
        private static void ExtractBonesRecursively(Transform bone, ref List<Transform> boneList)
        {
            boneList.Add(bone);

            for (int i = 0; i < bone.childCount; i++)
            {
                var child = bone.GetChild(i);
                ExtractBonesRecursively(child, ref boneList);
            }
        }
    }
}
