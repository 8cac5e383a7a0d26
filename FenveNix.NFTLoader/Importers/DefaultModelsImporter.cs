/*
 * Sets a DefaultModel component's model type from the numeric ID stored in DefaultModelsData,
 * registered for the Unity engine under the type name "DefaultModel".
 */
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Components;
using Cysharp.Threading.Tasks;
using System.Threading;
using FenveNix.NFTCommon.Data;


namespace FenveNix.NFTLoader.Importers
{
    public class DefaultModelsImporter : ComponentImporter<DefaultModel, DefaultModelsData>
    {
        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.TypeName"/>
        public override string TypeName() => "DefaultModel";
        
        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.EngineType"/>
        public override string EngineType() => "Unity";

        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.ImportData"/>
        public override async UniTask ImportData(DefaultModelsData data, DefaultModel component,
            AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            // An explicit enum cast does not check the value against the defined members, so an
            // unknown ID is stored as an undefined DefaultModelsType value instead of failing
            // here.
            component.modelType = (DefaultModelsType)data.ModelTypeID;
        }
    }
}
