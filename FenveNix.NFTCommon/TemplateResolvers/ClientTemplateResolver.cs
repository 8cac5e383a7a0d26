/*
 * Each lookup downloads the full template list, stores every template by id in
 * CachedTemplateResolver's shared map, and then picks the requested id from the fresh list. It
 * returns null when the id is absent or the service returned nothing.
 */
using System.Linq;
using System.Threading;
using FenveNix.NFTCommon.DTOs;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTCommon.TemplateResolvers
{
    /// <summary>
    /// Fetches the templates from the NFT service and keeps them for CachedTemplateResolver.
    /// </summary>
    public class ClientTemplateResolver : ITemplateResolver
    {
        private readonly QUDONFTClient _client = new QUDONFTClient(QUDONFTClient.EClientType.stage);

        public async UniTask<Template> GetTemplateAsync(int templateId, CancellationToken cancellationToken = default)
        {
            var templates = await _client.GetTemplatesAsync(cancellationToken);
            foreach (var template in templates)
            {
                // The indexer assignment overwrites any entry with the same id, so the most recent
                // fetch wins.
                CachedTemplateResolver.Templates[template.TemplateId] = template;
            }

            return templates.FirstOrDefault(x => x.TemplateId == templateId);
        }
    }
}
