/*
 * Loads NFT data and turns it into objects. Templates are fetched by integer id, while asset
 * storage, assets and images are fetched by string id, and an AssetObject is created from an
 * Asset. Components are filled from stored ComponentData through ApplyDataToComponentAsync.
 * Importers and types are looked up by name string, where INftFactory looks up exporters by Type.
 * Every async call takes an optional cancellation token.
 */
using System.Threading;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.DTOs;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface INftLoader
    {
        #region METHODS
        UniTask<Template> GetTemplateAsync(int templateId, CancellationToken cancellationToken = default);
        UniTask<AssetStorage> GetAssetStorageByIdAsync(string id, CancellationToken cancellationToken = default);
        UniTask<Asset> GetAssetByIdAsync(string id, Template template = null, CancellationToken cancellationToken = default);
        UniTask<Texture2D> GetImageByIdAsync(string id, CancellationToken cancellationToken = default);
        UniTask<AssetObject> CreateAssetObject(Asset asset, CancellationToken cancellationToken = default);
        UniTask ApplyDataToComponentAsync(AssetObject assetObject, System.Type type, Component component, ComponentData componentData, CancellationToken cancellationToken = default);
        IDataImport GetDataImporter(string typeName);
        System.Type ResolveType(string componentComponentType);

        #endregion

    }
}
