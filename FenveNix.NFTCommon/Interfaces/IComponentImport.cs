/*
 * Applies stored ComponentData back onto a component for an AssetObject. It returns a standard
 * Task and can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using FenveNix.NFTCommon.Data;
using Newtonsoft.Json;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface IComponentImport : IData
    {
        #region METHODS
        Task ImportComponent( ComponentData data,  object component, AssetObject assetObject, CancellationToken cancellationToken = default);
        #endregion
    }
}
