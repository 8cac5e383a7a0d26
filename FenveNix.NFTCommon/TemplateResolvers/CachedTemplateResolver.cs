using System.Collections.Concurrent;
using System.Threading;
using FenveNix.NFTCommon.DTOs;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTCommon.TemplateResolvers
{
    /// <summary>
    /// Answers from the templates already fetched in this session (ClientTemplateResolver keeps
    /// them here), without a request.
    /// </summary>
    public class CachedTemplateResolver : ITemplateResolver
    {
        internal static readonly ConcurrentDictionary<int, Template> Templates = new ConcurrentDictionary<int, Template>();

        public UniTask<Template> GetTemplateAsync(int templateId, CancellationToken cancellationToken = default)
        {
            return UniTask.FromResult(Templates.TryGetValue(templateId, out var template) ? template : null);
        }
    }
}
