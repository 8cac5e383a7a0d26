using System;
using System.Text;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using LANMERIA.Data;
using LANMERIA.Serializers;
using LANMERIA.Configurations;
using Debug = UnityEngine.Debug;

namespace LANMERIA.Communication
{
    internal static class TALDERENWebGLRequester
    {
        /// <summary>
        /// This is initialized once, when the class is first used, so later changes to
        /// CurrentBackend do not affect the host.
        /// </summary>
        private static SDKConfigurations Configurations = new SDKConfigurations(TALDERENConfigurations.Instance.CurrentBackend);
        private static readonly int MAX_RETRIES = 3;
        private static readonly string AuthHeader = "authorization-token";
        private static string AuthToken { get; set; }

        /// <summary>
        /// Platform-aware wrapper for creating a REST Request to the TALDEREN Backend.<br/>
        /// Launches the correct request depending on the current platform and awaits its result
        /// </summary>
        /// <param name="url">The URL path</param>
        /// <param name="jsonBody">The additional JSON Body in string format for POST and PUT requests (nullable if not used)</param>
        /// <param name="requestMethod">The Rest request type</param>
        /// <param name="newState">New state of the TALDEREN SDK to load on request success</param>
        /// <param name="retryNumber">The current number of retries of this function</param>
        /// <returns>The request result</returns>
        internal static async UniTask<RequestResponseWebGL> CreateWebGLSDKRequest(
            string url, string jsonBody, RestMethodType requestMethod, TALDERENState newState, int retryNumber = 0)
        {
            // Not connected to the Internet at all! No point sending the request anyway...
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // ConnectionError is reported here even though no request was sent.
                return new RequestResponseWebGL { Success = false, ErrorMessage = "Internet not reachable!", Data = null, StatusCode = UnityWebRequest.Result.ConnectionError };
            }

            // Re-authenticate (get new token) if we don't have one
            if (string.IsNullOrEmpty(AuthToken))
                await Authenticate();

            // Create our request and pass the current authentication token
            UnityWebRequest newRequest = CreateWebRequest(
                  CreateRequestURL(url), requestMethod, jsonBody);
            if (newRequest is null)
            {
                return new RequestResponseWebGL { Success = false, ErrorMessage = "Error creating web request! Unsupported method or token is null or invalid!", Data = null, StatusCode = UnityWebRequest.Result.InProgress };
            }
            // The state is switched before the request is sent. It is not switched back if the
            // request or its retries fail.
            TALDEREN.State = newState;
            try
            {
                await newRequest.SendWebRequest();
            }
            catch (UnityWebRequestException)
            {
                // Error results are read from newRequest below.
            }

            // Check the authentication before parsing the result. API call might have failed because of
            // authentication error, in that case re-try the request with authentication renew
            if (!CheckAuthentication(newRequest))
            {
                // A 401 or a status outside 2xx counts as a rejection here. retryNumber starts at
                // 0, so with MAX_RETRIES of 3 a request can be sent up to four times, with a new
                // token fetched before each resend.
                if (retryNumber >= MAX_RETRIES)
                {
                    Debug.LogWarning("Max retries reached! Skipping current request...");
                    return new RequestResponseWebGL { Success = false, ErrorMessage = "Max retries reached! Skipping request", Data = null, StatusCode = UnityWebRequest.Result.InProgress };
                }

                // A fresh token is fetched before the recursive resend. If it fails, AuthToken
                // keeps its old value, so the resend may be rejected again until the limit is
                // reached.
                await Authenticate();
                // The same newState is passed down, so each attempt sets TALDEREN.State again
                // before sending.
                return await CreateWebGLSDKRequest(url, jsonBody, requestMethod, newState, retryNumber + 1);
            }

            if (newRequest.result == UnityWebRequest.Result.ConnectionError || newRequest.result == UnityWebRequest.Result.ProtocolError)
            {
                RequestResponseWebGL errorResponse = new RequestResponseWebGL { Success = false, ErrorMessage = newRequest.error, Data = null, StatusCode = newRequest.result };
                newRequest.Dispose();
                return errorResponse;
            }

            try
            {
                string responseText = null;
                byte[] data = newRequest.downloadHandler.data;
                // An empty body still counts as success, with Data left null.
                if (data != null && data.Length > 0)
                {
                    try
                    {
                        // Decoding errors are swallowed, so callers get Success true with Data
                        // null.
                        responseText = Encoding.UTF8.GetString(data);
                    }
                    catch (Exception) { }
                }
                return new RequestResponseWebGL { Success = true, ErrorMessage = null, Data = responseText, StatusCode = newRequest.result };
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to process the response from Web GL Request: Error Message " + e.Message);
                return new RequestResponseWebGL { Success = false, ErrorMessage = "Internal error parsing response Data, skipping request!", Data = null, StatusCode = newRequest.result };
            }
            finally { newRequest.Dispose(); }
        }

        /// <summary>
        /// Helper function to log the response given from the API call. If the result is empty logs a warning for the developer
        /// </summary>
        /// <param name="responseText">The API response in string format</param>
        private static void RequestResponseLogsToCheck(string responseText)
        {
            Debug.Log("Response: " + responseText);
            // "[]" is treated like an empty body because an empty JSON array carries no data.
            if (string.IsNullOrEmpty(responseText) || responseText == "[]")
            {
                Debug.LogWarning("Empty Response -> Make sure that the information is correct !!");
                return;
            }
        }

        /// <summary>
        /// Authenticate against the TALDEREN Gateway. Logs an error if authentication is not successful for whatever
        /// reason.
        /// </summary>
        private static async UniTask Authenticate()
        {
            string json = TALDERENJson.Serialize(new AuthenticateGatewayRequest { appID = TALDERENConfigurations.Instance.AppID });
            // This request carries no authorization-token header, since it is the call that
            // obtains the token.
            using (var webRequest = new UnityWebRequest(CreateRequestURL("gateway/authenticate"), "POST")
            {
                uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json ?? "{}")),
                downloadHandler = new DownloadHandlerBuffer()
            })
            {
                webRequest.SetRequestHeader("Content-Type", "application/json");
                try
                {
                    await webRequest.SendWebRequest();
                }
                catch (UnityWebRequestException)
                {
                    // Error results are read from webRequest below.
                }
                if (webRequest.result == UnityWebRequest.Result.ConnectionError ||
                    webRequest.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debug.LogError("Error when authenticating! Error from the gateway");
                    return;
                }

                // AuthToken is replaced only when the response parses. On a parse error the
                // previous token stays in use.
                try
                {
                    byte[] res = webRequest.downloadHandler.data;
                    string Result = Encoding.UTF8.GetString(res);
                    AuthToken = TALDERENJson.Deserialize<GatewayResponseAuth>(Result).token;
                }
                catch (Exception e)
                {
                    Debug.LogError("Error while parsing gateway response. Error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Checks if authentication against the TALDEREN gateway is successful.
        /// </summary>
        private static bool CheckAuthentication(UnityWebRequest currRequest)
        {
            if (currRequest.responseCode == 401)
            {
                Debug.LogWarning("Token invalid or expired! Re-trying authentication...");
                return false;
            }
            // Any other transport or HTTP error is left to the caller, which reports it without a
            // re-authentication or retry.
            if (currRequest.result == UnityWebRequest.Result.ConnectionError || currRequest.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.LogError("Error when checking the current token! Error returned from the gateway. Error: " + currRequest.error);
                return true;
            }
            // Only a 2xx status passes. Other codes are treated as failures and retried.
            if (currRequest.responseCode < 200 || currRequest.responseCode >= 300)
            {
                Debug.LogError("Error while trying to check the current token! Check logs for more information");
                Debug.LogWarning("Response with status: " + currRequest.responseCode);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a Unity Web Request based on the parameters given. Populates the Request Body for POST and PUT requests.<br/>
        /// Returns null if an unsupported method is given OR the session token is null (invalid)
        /// </summary>
        /// <param name="requestURL">The target API URL</param>
        /// <param name="requestMethod">The request type</param>
        /// <param name="jsonBody">The body of the request (nullable, required for POST and PUT requests)</param>
        private static UnityWebRequest CreateWebRequest(string requestURL, RestMethodType requestMethod, string jsonBody)
        {
            Debug.Log("Creating request to URL: " + requestURL);
            UnityWebRequest newRequest;
            switch (requestMethod)
            {
                case RestMethodType.POST:
                    newRequest = new UnityWebRequest(requestURL, "POST")
                    {
                        uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(jsonBody ?? "{}")),
                        downloadHandler = new DownloadHandlerBuffer()
                    };
                    newRequest.SetRequestHeader("Content-Type", "application/json");
                    break;
                case RestMethodType.PUT:
                    newRequest = UnityWebRequest.Put(requestURL, jsonBody);
                    newRequest.downloadHandler = new DownloadHandlerBuffer();
                    newRequest.SetRequestHeader("Content-Type", "application/json");
                    break;
                case RestMethodType.GET:
                    newRequest = UnityWebRequest.Get(requestURL);
                    newRequest.downloadHandler = new DownloadHandlerBuffer();
                    break;
                case RestMethodType.DELETE:
                    newRequest = UnityWebRequest.Delete(requestURL);
                    newRequest.downloadHandler = new DownloadHandlerBuffer();
                    break;
                default:
                    return null;
            }

            // No valid token available, don't send request. This shouldn't happen
            if (string.IsNullOrEmpty(AuthToken))
                return null;

            newRequest.SetRequestHeader(AuthHeader, AuthToken);
            return newRequest;
        }

        /// <summary>
        /// Helper function: Creates the full URL using the PROTOCOL + HOST + URL given
        /// </summary>
        /// <param name="url">The additional URL to append</param>
        /// <returns>The formatted URL</returns>
        private static string CreateRequestURL(string url)
        {
            // Parts are joined with exactly one "/". A url that starts with "/" therefore yields
            // "//", for example "host" + "/" + "/x" gives "host//x".
            return Configurations.GatewayProtocol + Configurations.GatewayHost + "/" + url;
        }
    }
}
