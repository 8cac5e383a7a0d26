using System.Threading;
using FenveNix.NFTCommon.DTOs;
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface ITemplateResolver
    {
        #region METHODS
        /// <summary>
        /// The template with this id, or null when this resolver does not know it.
        /// </summary>
        UniTask<Template> GetTemplateAsync(int templateId, CancellationToken cancellationToken = default);
        #endregion
    }
}
