using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using FenveNix.NFTCommon.DTOs;
using LANMERIA.Communication;
using LANMERIA.Configurations;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace FenveNix.NFTCommon
{
    /// <summary>
    /// Client of the NFT service: the IPFS gateway list, the templates, and the upload of a user's
    /// new asset with its thumbnail.
    /// </summary>
    public class QUDONFTClient
    {
        public enum EClientType
        {
            stage
        }

        private static readonly HttpClient Client = new HttpClient();
        private readonly string _host;

        /// <summary>
        /// The service is found through the SDK's settings, at the same address as the SDK's IGA requests.
        /// </summary>
        public QUDONFTClient(EClientType clientType)
        {
            _host = IGARequester.ChooseHost(TALDERENConfigurations.Instance.SelectedBackend);
        }

        /// <summary>
        /// The gateway base addresses, e.g. "http://host/ipfs/"; an empty list when the service
        /// cannot be reached.
        /// </summary>
        public async UniTask<List<string>> GetIPFSGatewaysAsync(CancellationToken cancellationToken = default)
        {
            return await GetAsync<List<string>>("ipfs/gateways", cancellationToken) ?? new List<string>();
        }

        /// <summary>
        /// Every template the service knows; an empty list when it cannot be reached.
        /// </summary>
        public async UniTask<List<Template>> GetTemplatesAsync(CancellationToken cancellationToken = default)
        {
            return await GetAsync<List<Template>>("nfts/all", cancellationToken) ?? new List<Template>();
        }

        /// <summary>
        /// Uploads the asset bytes (a packaged .qnft) and its thumbnail for the user, asking for
        /// maxSupply copies. Returns the created NFT, or null when the service refuses it.
        /// </summary>
        public async UniTask<NftDetail> CreateUserNftAsync(string username, string name, byte[] assetBytes, Texture2D thumbnail,
            int maxSupply, string authToken, string version, CancellationToken cancellationToken = default)
        {
            // Part names are quoted by hand: HttpClient writes them bare, which not every form parser
            // reads. The asset type is read from the package itself.
            using var content = new MultipartFormDataContent
            {
                { new StringContent(username ?? string.Empty), "\"username\"" },
                { new StringContent(name ?? string.Empty), "\"name\"" },
                { new StringContent(maxSupply.ToString()), "\"maxSupply\"" },
                { new StringContent(version ?? string.Empty), "\"version\"" },
                { new StringContent(JsonConvert.DeserializeObject<AssetStorage>(Encoding.UTF8.GetString(assetBytes))?.AssetType ?? string.Empty), "\"assetType\"" },
                { new ByteArrayContent(assetBytes), "\"asset\"", "\"" + name + ".qnft\"" }
            };
            if (thumbnail != null)
            {
                content.Add(new ByteArrayContent(thumbnail.EncodeToPNG()), "\"thumbnail\"", "\"" + name + ".png\"");
            }

            using var request = new HttpRequestMessage(HttpMethod.Post, _host + "nft") { Content = content };
            request.Headers.TryAddWithoutValidation("Authorization", authToken?.Trim());

            try
            {
                using var response = await Client.SendAsync(request, cancellationToken);
                var body = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<NftDetail>(body);
                }

                Debug.LogError($"The NFT service refused the upload of '{name}' ({(int)response.StatusCode}): {body}");
            }
            catch (HttpRequestException e)
            {
                Debug.LogError($"Couldn't reach the NFT service to upload '{name}': {e.Message}");
            }

            return null;
        }

        private async UniTask<T> GetAsync<T>(string path, CancellationToken cancellationToken) where T : class
        {
            try
            {
                using var response = await Client.GetAsync(_host + path, cancellationToken);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
                }

                Debug.LogError($"The NFT service answered {(int)response.StatusCode} for '{path}'");
            }
            catch (HttpRequestException e)
            {
                Debug.LogError($"Couldn't reach the NFT service for '{path}': {e.Message}");
            }

            return null;
        }
    }
}
