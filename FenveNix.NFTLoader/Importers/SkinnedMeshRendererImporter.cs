/*
 * Fills a SkinnedMeshRenderer from its stored data: materials and the mesh are loaded by name
 * through the asset object, and the root bone and bones are looked up by object id.
 */
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FenveNix.NFTLoader.Importers
{
    public class SkinnedMeshRendererImporter : ComponentImporter<SkinnedMeshRenderer, SkinnedMeshData>
    {
        public override string TypeName()
        {
            return "SkinnedMeshRenderer";
        }

        public override string EngineType()
        {
            return "Unity";
        }

        public override async UniTask ImportData(SkinnedMeshData data, SkinnedMeshRenderer component, AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            // Materials are awaited one by one and kept in the order of MaterialNames, since that
            // order maps to the mesh's submeshes.
            var mats = new Material[data.MaterialNames.Count];
            for (var i = 0; i < mats.Length; i++)
                mats[i] = await assetObject.RetrieveDataAsync<Material>(data.MaterialNames[i], cancellationToken);

            component.sharedMaterials = mats;

            component.sharedMesh = await assetObject.RetrieveDataAsync<Mesh>(data.MeshName, cancellationToken);
            component.rootBone = assetObject.RetrieveById<Transform>(data.RootBoneObjectId);
            // Bones keep the order of BonesObjectIds, which the mesh's bone weights index into.
            component.bones = System.Array.ConvertAll(data.BonesObjectIds, assetObject.RetrieveById<Transform>);
        }
    }
}
