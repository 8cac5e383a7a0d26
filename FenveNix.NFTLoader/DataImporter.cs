/*
 * Defines the base for importers that produce a UnityEngine.Object from an AssetObject and an
 * external asset name. The non-generic class lets importers be kept in one list, and
 * NftLoader.GetDataImporter selects one by exact TypeName equality. The generic subclass seals the
 * type checks and ResolveType to T, and adapts the UniTask<T> from ImportDataAsync to the
 * Task<object> the interface requires.
 */
using System;
using System.Threading.Tasks;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTLoader
{
    public abstract class DataImporter : IDataImport
    {
        public abstract string TypeName();
        public abstract string EngineType();
        public abstract bool CanConvert(System.Type objectType);
        public abstract bool CanConvertExactType(System.Type objectType);

        public abstract Task<object> ImportData(AssetObject assetObject, string externalAssetName,
            System.Threading.CancellationToken cancellationToken = default);

        public abstract System.Type ResolveType();
    }

    public abstract class DataImporter<T> : DataImporter where T: UnityEngine.Object
    {
        public sealed override bool CanConvert(Type objectType)
        {
            // This matches T or any type derived from it, such as a subclass of a Texture target.
            return typeof(T).IsAssignableFrom(objectType);
        }

        public sealed override bool CanConvertExactType(Type objectType)
        {
            return objectType == typeof(T);
        }
        
        public sealed override async Task<object> ImportData(AssetObject assetObject, string externalAssetName, System.Threading.CancellationToken cancellationToken = default)
        {
            // The T result is returned as object, and a null result passes through unchanged.
            return await ImportDataAsync(assetObject, externalAssetName, cancellationToken);
        }

        public sealed override Type ResolveType()
        {
            return typeof(T);
        }

        public abstract override string TypeName();

        public abstract override string EngineType();

        public abstract UniTask<T> ImportDataAsync(AssetObject assetObject, string externalAssetName,
            System.Threading.CancellationToken cancellationToken = default);
    }
}
