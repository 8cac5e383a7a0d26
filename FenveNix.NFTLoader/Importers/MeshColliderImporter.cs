/*
 * Configures a MeshCollider from MeshColliderData: it copies the convex and trigger flags, then
 * awaits the named mesh from the AssetObject and assigns it as the collider's shared mesh.
 */
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;


namespace FenveNix.NFTLoader.Importers
{
    public class MeshColliderImporter : ComponentImporter<MeshCollider, MeshColliderData>
    {
        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.TypeName"/>
        public override string TypeName() => "MeshCollider";
        
        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.EngineType"/>
        public override string EngineType() => "Unity";

        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.ImportData"/>
        public override async UniTask ImportData(MeshColliderData data, MeshCollider component,
            AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            
            // Both flags are set before the mesh is awaited. If retrieval is cancelled or throws,
            // the collider keeps the new flags along with its previous mesh.
            component.convex = data.Convex;
            component.isTrigger = data.IsTrigger;
            // Whatever the retrieval returns is assigned, including null.
            component.sharedMesh = await assetObject.RetrieveDataAsync<Mesh>(data.MeshName, cancellationToken);
        }
    }
}
