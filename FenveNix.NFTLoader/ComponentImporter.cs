/*
 * Defines the base for importers that copy deserialized ComponentData onto an engine component.
 * The non-generic class lets importers of different types sit in one list. The generic subclass
 * seals the type checks, the type resolution and the cast, so a concrete importer implements only
 * ImportData, TypeName and EngineType. NftLoader picks the first importer whose CanConvert accepts
 * a component's type, then calls ImportComponent on it.
 */
using System.Threading.Tasks;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FenveNix.NFTLoader
{
    public abstract class ComponentImporter : NFTCommon.Interfaces.IComponentImport
    {
        public abstract string TypeName();
        public abstract string EngineType();
        public abstract bool CanConvert(System.Type objectType);
        public abstract bool CanConvertExactType(System.Type objectType);
        public abstract Task ImportComponent(ComponentData data, object component, AssetObject assetObject, System.Threading.CancellationToken cancellationToken = default);
        public abstract System.Type ResolveType();
    }
    
    public abstract class ComponentImporter<T, T1> : ComponentImporter where T: Object where T1 : ComponentData
    {
        /// <summary>
        /// This also accepts subclasses of T, and NftLoader takes the first match in list order, so
        /// a broad importer placed earlier in the list is chosen before a more specific one.
        /// </summary>
        public sealed override bool CanConvert(System.Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public sealed override bool CanConvertExactType(System.Type objectType)
        {
            return objectType == typeof(T);
        }
        
        public sealed override async Task ImportComponent(ComponentData data, object component, AssetObject assetObject, System.Threading.CancellationToken cancellationToken = default)
        {
            // The casts are unchecked, so data or a component of another type throws
            // InvalidCastException; NftLoader catches and logs exceptions from this call.
            await ImportData((T1)data, (T)component, assetObject, cancellationToken);
        }

        /// <summary>
        /// NftLoader.ResolveType maps a TypeName string to this type when it builds the GameObject
        /// tree.
        /// </summary>
        public sealed override System.Type ResolveType()
        {
            return typeof(T);
        }

        public abstract override string TypeName();
        public abstract override string EngineType();
        
        public abstract UniTask ImportData(T1 data, T component, AssetObject assetObject, System.Threading.CancellationToken cancellationToken = default);
    }
}
