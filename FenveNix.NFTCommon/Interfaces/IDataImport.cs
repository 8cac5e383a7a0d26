/*
 * Loads an external asset by name for an AssetObject and returns it untyped from a cancellable
 * Task.
 */
using System.Threading;
using System.Threading.Tasks;
using FenveNix.NFTCommon.Data;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface IDataImport : IData
    {
        Task<object> ImportData(AssetObject assetObject, string externalAssetName, CancellationToken cancellationToken = default);
    }
}
