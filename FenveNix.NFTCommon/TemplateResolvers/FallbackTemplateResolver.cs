/*
 * Tries its resolvers one after another and stops at the first one that returns a template. It
 * returns null when the list is empty or every resolver returns null.
 */
using System.Collections.Generic;
using System.Threading;
using FenveNix.NFTCommon.DTOs;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTCommon.TemplateResolvers
{
    /// <summary>
    /// Asks each resolver in order and returns the first template found.
    /// </summary>
    public class FallbackTemplateResolver : ITemplateResolver
    {
        private readonly List<ITemplateResolver> _resolvers;

        public FallbackTemplateResolver(List<ITemplateResolver> resolvers)
        {
            _resolvers = resolvers;
        }

        public async UniTask<Template> GetTemplateAsync(int templateId, CancellationToken cancellationToken = default)
        {
            foreach (var resolver in _resolvers)
            {
                // Resolvers are awaited one at a time, and a later one is asked only when every
                // earlier one returned null. An exception from any resolver is not caught here, so
                // it passes to the caller.
                var template = await resolver.GetTemplateAsync(templateId, cancellationToken);
                if (template != null)
                {
                    return template;
                }
            }

            return null;
        }
    }
}
