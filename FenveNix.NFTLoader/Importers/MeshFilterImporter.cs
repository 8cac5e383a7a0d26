/*
 * Fills a MeshFilter's shared mesh by asynchronously fetching the mesh named in MeshFilterData
 * from the AssetObject, registered for the Unity engine as "MeshFilter".
 */
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;


namespace FenveNix.NFTLoader.Importers
{
    public class MeshFilterImporter : ComponentImporter<MeshFilter, MeshFilterData>
    {
        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.TypeName"/>
        public override string TypeName() => "MeshFilter";
        
        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.EngineType"/>
        public override string EngineType() => "Unity";

        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.ImportData"/>
        public override async UniTask ImportData(MeshFilterData data, MeshFilter component,
            AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            // sharedMesh assigns the retrieved mesh asset itself rather than a per-object copy, so
            // edits to it affect every filter that shares it. The cancellation token is passed on
            // to the retrieval.
            component.sharedMesh = await assetObject.RetrieveDataAsync<Mesh>(data.MeshName, cancellationToken);
        }
    }
}
