/*
 * Copies the serialized center and size from a BoxColliderData record onto an existing Unity
 * BoxCollider, registered for the Unity engine under the type name "BoxCollider".
 */
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;


namespace FenveNix.NFTLoader.Importers
{
    public class BoxColliderImporter : ComponentImporter<BoxCollider, BoxColliderData>
    {
        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.TypeName"/>
        public override string TypeName() => "BoxCollider";
        
        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.EngineType"/>
        public override string EngineType() => "Unity";

        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.ImportData"/>
        public override async UniTask ImportData(BoxColliderData data, BoxCollider component,
            AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            
            // Nothing here is awaited, so the import completes synchronously. Both values are
            // written straight into the collider's local space without any range check, so zero or
            // negative sizes pass through as stored.
            component.center = data.Center;
            component.size = data.Size;
        }
    }
}
