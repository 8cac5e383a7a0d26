/*
 * Fetches a user's assets and the full template catalogue from an HTTP backend, turns each
 * template into IGAData, and loads images through an IpfsClient. The fetch methods first await a
 * one-time initialization. That initialization builds one shared HttpClient for the selected
 * backend, asks the backend for IPFS gateways and has the IpfsClient ping them. Every request uses
 * a path relative to the client's base address, so the chosen host must end with a slash. Lookup
 * failures are logged and returned as empty lists, null templates or a white texture, except that
 * GetAllIGAs lets exceptions from the HTTP call reach its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using Cysharp.Threading.Tasks;
using LANMERIA.Configurations;
using LANMERIA.Data;
using LANMERIA.Serializers;
using LANMERIA.Users;
using UnityEngine;
using Template = FenveNix.NFTCommon.DTOs.Template;

namespace LANMERIA.Communication {
    
    internal static class IGARequester {
        /// <summary>
        /// Each fixed host ends with a slash, so relative request paths are appended under its last
        /// segment instead of replacing it.
        /// </summary>
        private static readonly string ProductionHost = "https://prod.service.example/nft/";
        private static readonly string QAHost = "http://qa.service.example/nft-api/";
        private static readonly string DevHost = "http://localhost:3000/";

        /// HttpClient instance for making HTTP requests.
        private static HttpClient _client;
        
        /// <summary>
        /// Created in Initialize, which pings it with the backend's gateway list before
        /// initialization reports success.
        /// </summary>
        private static IpfsClient _ipfsClient;
        
        /// <summary>
        /// Records the single initialization attempt. It is null until Initialize first runs, and
        /// every later caller shares it. Once it holds false it is never reset, so a failed setup
        /// is not retried and later calls keep getting false.
        /// </summary>
        private static System.Threading.Tasks.TaskCompletionSource<bool> _initializationCompletionSource;
        
        
        

        internal static async UniTask<bool> Initialize(TALDERENBackend backend) {
            // Any later call gets the same task instead of building a second client, even one that
            // arrives while the first call is still waiting on the gateway request.
            if (_initializationCompletionSource != null) {
                return await _initializationCompletionSource.Task;
            }
            
            // Assigned before the first await, so callers arriving during setup take the branch
            // above.
            _initializationCompletionSource = new System.Threading.Tasks.TaskCompletionSource<bool>();
            
            try {
                // SetupClient must run before the gateway request because that request goes
                // through _client. An unrecognised backend gives an empty host, the Uri
                // constructor throws UriFormatException, and the catch completes with false.
                _client = SetupClient(backend);
                _ipfsClient = new IpfsClient();
                var gateways = await GetIPFSGatewaysAsync();
                await _ipfsClient.PingGateways(gateways);
                _initializationCompletionSource.SetResult(true);
            } catch (Exception ex) {
                TALDERENUtils.PrintError($"Error while initializing IGA Requester. Error Message: {ex.Message}", null, "[TALDEREN IGA REQUEST]");
                TALDERENUtils.PrintError($"Stack Trace: {ex.StackTrace}", null, "[TALDEREN REQUEST]");
                
                if (ex.InnerException != null) {
                    TALDERENUtils.PrintError($"Inner Exception: {ex.InnerException.Message}", null, "[TALDEREN IGA REQUEST]");
                }
                // Completing with false rather than an exception means callers awaiting
                // initialization never throw from it.
                _initializationCompletionSource.SetResult(false);
            }
            
            return await _initializationCompletionSource.Task;
        }

        /// Chooses the host URL based on the TALDEREN backend mode.
        internal static string ChooseHost(TALDERENBackend backend) {
            // Maps the backend to the base address that SetupClient passes to the Uri constructor.
            switch (backend) {
                case TALDERENBackend.PRODUCTION:
                    return ProductionHost;
                case TALDERENBackend.QA:
                    return QAHost;
                case TALDERENBackend.CUSTOM:
                    // The custom host is joined from configuration exactly as given, and the
                    // trailing slash that relative paths need is appended here.
                    return TALDERENConfigurations.Instance.RequestStarter + TALDERENConfigurations.Instance.CurrentDomain + "/";
                default:
                    // An empty host makes SetupClient throw, which Initialize turns into false.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Starts initialization with the configured backend if nobody has called Initialize yet,
        /// or waits for the attempt already under way. Callers in this class ignore the returned
        /// bool and go on even if setup failed.
        /// </summary>
        private static async UniTask<bool> isIntialized() {
            // If initialization has started, wait for it to complete
            if (_initializationCompletionSource != null) {
                return await _initializationCompletionSource.Task;
            }
            
            return await Initialize(TALDERENConfigurations.Instance.SelectedBackend);
        }
        
        internal static async UniTask<List<IGAData>> GetUserIGAsAsync(TALDERENUser user, CancellationToken cancellationToken = default)  {
            try {
                await isIntialized();
                var nftData = new List<IGAData>();
                // The account's assets come first. Each asset then needs its own template lookup,
                // so N assets cost N+1 requests after initialization.
                var userAssets = await GetUserAssetsAsync(user.Username, cancellationToken);
    
                if (userAssets.Count > 0) {
                    foreach (var asset in userAssets) {
                        // Templates are requested one at a time in asset order. A template that is
                        // missing (404) or fails to parse comes back null and is skipped, so the
                        // result can be shorter than the asset list.
                        var template = await GetTemplateAsync(asset.TemplateId, cancellationToken);
                        if(template != null)
                            nftData.Add(template.Convert());
                    }
                }
    
                return nftData;
            } catch (Exception e) {
                // Any exception is logged, cancellation included, and an empty list is returned.
                TALDERENUtils.PrintError($"Error while retrieving User IGAs! \n Error message: {e.Message} \n {e.StackTrace}", null, "[TALDEREN IGA REQUEST]");
                
                if (e.InnerException != null)
                    TALDERENUtils.PrintError($"Inner Exception: {e.InnerException.Message}", null, "[TALDEREN IGA REQUEST]");
                
                return Array.Empty<IGAData>().ToList();
            }
        }

        internal static async UniTask<Texture2D> GetIGAImageAsync(IGAData igaData, CancellationToken cancellationToken = default) {
            try {
                await isIntialized();
                var image = await _ipfsClient.GetImage(igaData.ImageCID, cancellationToken);
                return image;
            } catch (Exception exception) {
                TALDERENUtils.PrintError($"There was an issue when processing the image with id '{igaData.ImageCID}' \n Exception : {exception}", null, "[TALDEREN IGA REQUEST]");
            }

            // Reached only when GetImage threw, so callers still receive Unity's built-in white
            // texture after a failure.
            return Texture2D.whiteTexture;
        }

        /// <summary>
        /// This method has no catch, so network errors and cancellation from GetAllTemplates reach
        /// the caller. A bad status or unparsable JSON arrives as an empty list instead.
        /// </summary>
        public static async UniTask<List<IGAData>> GetAllIGAs(CancellationToken cancellationToken = default) {
            await isIntialized();
            
            var templates = await GetAllTemplates(cancellationToken);      
            var igaDataList = new List<IGAData>();

            foreach (var template in templates) {
                igaDataList.Add(template.Convert());
            }

            return igaDataList;
        }

        private static async UniTask<Template> GetTemplateAsync(int templateId, CancellationToken cancellationToken = default) {
            // The relative path resolves against BaseAddress, so it lands under whatever segment
            // the host ends with.
            var response = await _client.GetAsync($"nft/template?templateId={templateId}", cancellationToken);

            // A 404 returns null without logging. Other bad statuses and parse errors are logged
            // before the final null.
            if (response.StatusCode == HttpStatusCode.NotFound) {
                return null;
            }
            
            if (response.IsSuccessStatusCode && response.Content != null) {
                var content = await response.Content.ReadAsStringAsync();
                try {
                    var template = TALDERENJson.Deserialize<Template>(content);
                    return template;
                } catch (Exception exception) {
                    TALDERENUtils.PrintError($"There was an issue when parsing the template with the id '{templateId}' \n Exception : {exception}", null, "[TALDEREN IGA REQUEST]");
                }
            } else {
                TALDERENUtils.PrintError($"({response.StatusCode}) | \n {response.Content}", null, "[TALDEREN IGA REQUEST]");
            }

            return null;
        }

        private static async UniTask<List<Template>> GetAllTemplates(CancellationToken cancellationToken) {
            // The using declaration disposes the response when the method returns.
            using var response = await _client.GetAsync("nfts/all", cancellationToken);

            if (response.IsSuccessStatusCode && response.Content != null) {
                var content = await response.Content.ReadAsStringAsync();
                try {
                    var templates = TALDERENJson.Deserialize<List<Template>>(content);
                    return templates;
                } catch (Exception exception) {
                    TALDERENUtils.PrintError($"There was an issue when parsing the templates from the server | \n Exception : {exception}", null, "[TALDEREN IGA REQUEST]");
                }
            } else {
                TALDERENUtils.PrintError($"({response.StatusCode}) | \n {response.Content}", null, "[TALDEREN IGA REQUEST]");
            }

            return new List<Template>();
        }

        /// <summary>
        /// Returns null for a null or empty account name. In every other failing case it returns an
        /// empty list: when the client was never built, and after logging for 404, 504, other bad
        /// statuses or unparsable JSON.
        /// </summary>
        private static async UniTask<List<Assets>> GetUserAssetsAsync(string accountName, CancellationToken cancellationToken = default) {
            if (string.IsNullOrEmpty(accountName)) {
                return null;
            }
            
            // _client stays null when SetupClient threw inside Initialize, and this check keeps
            // that case from throwing on the GetAsync call.
            if (_client is null) {
                return new List<Assets>();
            }

            var response = await _client.GetAsync("nfts?accountName=" + accountName, cancellationToken);
            
            if (response is null) {
                TALDERENUtils.PrintError("No valid response from the server. Verify your connection or contact support if the issue persists.", null, "[TALDEREN IGA REQUEST]");
                return new List<Assets>();
            }
            
            if (response.StatusCode == HttpStatusCode.NotFound) {
                TALDERENUtils.PrintError($"The account name '{accountName}' does not exist. Please check the spelling or contact support.", null, "[TALDEREN IGA REQUEST]");
                return new List<Assets>();
            }
            
            if (response.IsSuccessStatusCode && response.Content != null) {
                var content = await response.Content.ReadAsStringAsync();
                try {
                    var nftTemplates = TALDERENJson.Deserialize<List<Assets>>(content);
                    return nftTemplates;
                } catch (Exception) {
                    TALDERENUtils.PrintError($"Failed to load assets for account: '{accountName}'. The data could not be processed. Please try again or contact support.", null, "[TALDEREN IGA REQUEST]");
                }
            } else {
                // A 504 is reported as server maintenance. Every other non-success code is logged
                // with its status.
                if (response.StatusCode ==  HttpStatusCode.GatewayTimeout)
                    TALDERENUtils.PrintError($"Error : ({response.StatusCode}) | IGA Server on maintenance ....", null, "[TALDEREN IGA REQUEST]");
                else
                    TALDERENUtils.PrintError($"({response.StatusCode}) | \n {response.Content}", null, "[TALDEREN IGA REQUEST]");
            }

            return new List<Assets>();
        }
        
        /// <summary>
        /// A bad status or unparsable JSON yields an empty list, so Initialize still goes on to
        /// PingGateways. Exceptions from GetAsync propagate to Initialize, which then reports
        /// false.
        /// </summary>
        private static async UniTask<List<string>> GetIPFSGatewaysAsync(CancellationToken cancellationToken = default) {
            using var response = await _client.GetAsync("ipfs/gateways", cancellationToken);

            if (response.IsSuccessStatusCode && response.Content != null) {
                var content = await response.Content.ReadAsStringAsync();
                try {
                    return TALDERENJson.Deserialize<List<string>>(content);
                } catch (Exception) {
                    TALDERENUtils.PrintError($"Failed to load the IPFS gateway list. The data could not be processed.", null, "[TALDEREN IGA REQUEST]");
                }
            }
            
            return new List<string>();
        }
        
        /// <summary>
        /// Builds the client that every request in this class shares, with the base address,
        /// timeout and headers fixed once.
        /// </summary>
        private static HttpClient SetupClient(TALDERENBackend currentBackend) { 
            var baseEndpoint = new Uri(ChooseHost(currentBackend));
            var httpClientHandler = new HttpClientHandler {
                // Disable cookies
                UseCookies = false
            };
            
            // Check if AutomaticDecompression is supported by the platform
            if (httpClientHandler.SupportsAutomaticDecompression) {
                httpClientHandler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }

            var client = new HttpClient(httpClientHandler);
            var version  = "0.9.8.1";
            // Sent on every request, so the backend can tell which requester made it.
            client.DefaultRequestHeaders.Add("User-Agent", $"TALDEREN-IGARequester/{version}");
            client.BaseAddress = baseEndpoint;
            client.Timeout = TimeSpan.FromMinutes(3); // Set timeout to 3 minutes
            // Clearing first leaves JSON as the only Accept value on every request.
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return client;
        }
    }
}
