using System.Collections.Generic;
using FenveNix.NFTCommon.Components;
using FenveNix.NFTCommon.Puppets;

namespace FenveNix.NFTFactory.Exporters
{
    /// <summary>
    /// Default list of component exporters to be used by <see cref="NftFactory"/>.
    /// </summary>
    public class DefaultExporter
    {
        /// <summary>
        /// The list of exporters.
        /// </summary>
        public IEnumerable<ComponentExporter> Exporters { get; }

        /// <summary>
        /// Creates a <see cref="DefaultExporter"/>.
        /// </summary>
        public DefaultExporter()
        {
            // Order matters: the factory uses the first exporter whose type check passes, so a
            // base-type exporter placed earlier would take over derived components.
            var componentExporters = new List<ComponentExporter>
            {
                new TransformExporter(),
                new MeshColliderExporter(),
                new MeshFilterExporter(),
                new MeshRendererExporter(),
                new SkinnedMeshRendererExporter(),
                new BoxColliderExporter(),
                new SphereColliderExporter(),
                new PistolPuppetExporter(),
                new MeleePuppetExporter(),
                new GrenadePuppetExporter(),
                new ParticleSystemExporter(),
                new ParticleSystemRendererExporter(),
                new DefaultModelsExporter(),
                new WeaponPartExporter(),
            };

            Exporters = componentExporters;
        }
    }
}
