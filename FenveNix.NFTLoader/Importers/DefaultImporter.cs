/*
 * Supplies a list of the built-in component importers, one instance for each supported component
 * kind; every DefaultImporter builds its own list.
 */
using System.Collections.Generic;

namespace FenveNix.NFTLoader.Importers
{
    public class DefaultImporter
    {
        /// <summary>
        /// The property has no setter, but the list itself is mutable, so callers can add or remove
        /// importers in place.
        /// </summary>
        public List<ComponentImporter> Importers { get; } = new List<ComponentImporter>
        {
            new TransformImporter(),
            new MeshColliderImporter(),
            new MeshFilterImporter(),
            new MeshRendererImporter(),
            new SkinnedMeshRendererImporter(),
            new BoxColliderImporter(),
            new SphereColliderImporter(),
            new PistolPuppetImporter(),
            new MeleePuppetImporter(),
            new ParticleSystemImporter(),
            new ParticleSystemRendererImporter(),
            new DefaultModelsImporter(),
            new WeaponPartImporter()
        };
    }
}
