/*
 * Turns a DefaultModel component into DefaultModelsData that holds its instance ID and its
 * modelType as an int. DefaultExporter puts this exporter in the factory's default list, so
 * NftFactory calls it for matching components.
 */
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Components;

namespace FenveNix.NFTFactory.Exporters
{
    public class DefaultModelsExporter : ComponentExporter<DefaultModel, DefaultModelsData>
    {
        public override string TypeName()
        {
            return "DefaultModel";
        }

        public override string EngineType()
        {
            return "Unity";
        }

        public override DefaultModelsData ExportData(DefaultModel component, AssetObject assetObject)
        {
            var ret = new DefaultModelsData
            {
                InstanceId = component.GetInstanceID(),
                ModelTypeID = (int)component.modelType
            };

            return ret;
        }
    }
}
