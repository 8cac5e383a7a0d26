/*
 * Sends the SDK's HTTP calls through a gateway with UnityWebRequest, each carrying a gateway token
 * that Authenticate fetches and stores in the static AuthToken, which all instances share. A login
 * call goes straight to the gateway's login route. Any other call is wrapped with its path, method
 * name, session id and body, and posted to the gateway's send route; raw bytes come from a
 * separate image route. Each sender checks reachability, fetches a token if none is held, then
 * builds the request with CreateWebRequest and CreateRequestURL and sends it. It then runs
 * CheckAuthentication, which on failure re-authenticates and re-runs the call until the instance's
 * retry count reaches its limit. Results are wrapped in RequestResponse, whose StatusCode comes
 * from Unity's result enum through ToHttpStatusCode.
 */
using System;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using LANMERIA.Configurations;
using System.Text;
using LANMERIA.Data;
using LANMERIA.Exceptions;
using LANMERIA.Serializers;
using LANMERIA.Users;
using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.Networking;
using Application = UnityEngine.Application;
using NetworkReachability = UnityEngine.NetworkReachability;

namespace LANMERIA.Communication
{
    internal class WebGLRequester : IRequester
    {
        /// <summary>
        /// Compared with retryNumber. Starting from a count of zero, a limit of 3 lets one call be
        /// sent at most four times: the first try plus three re-authenticated repeats.
        /// </summary>
        private static readonly int MAX_RETRIES = 3;
        /// <summary>
        /// Counts re-authentications since a call last passed the check. Once it reaches
        /// MAX_RETRIES, a failed check returns an error instead of authenticating again.
        /// </summary>
        private int retryNumber = 0;
        /// <summary>
        /// Built once, when the type is initialized, from the backend current at that moment.
        /// CreateRequestURL reads its gateway protocol, host and port.
        /// </summary>
        private static SDKConfigurations Configurations = new SDKConfigurations(TALDERENConfigurations.Instance.CurrentBackend);
        /// <summary>
        /// Header name under which CreateWebRequest attaches AuthToken to every request it builds.
        /// </summary>
        private static readonly string AuthHeader = "authorization-token";

        /// <summary>
        /// Null until Authenticate parses a gateway reply. When authentication fails it keeps
        /// whatever value it had before, so an empty token stays empty until a later success.
        /// </summary>
        private static string AuthToken { get; set; } = null;
        

        /// <summary>
        /// Same flow as CreateRequestAsync, except that the envelope's session id comes from the
        /// cookie argument rather than the active user session. When the check fails, the repeat
        /// runs through CreateRequestAsync, which reads the session id from the active user session
        /// from then on.
        /// </summary>
        internal override async UniTask<RequestResponse<T>> CreateRequestWithCookie<T>(string url, string jsonBody, RestMethodType requestMethod, TALDERENState newState, bool authenticate, string cookie)
        {
            RequestResponse<T> requestResponse;
            UnityWebRequest currRequest = null;

            try
            {                                                       //Create web request
                currRequest = null;

                // The offline check comes first, so no token is requested without a connection.
                // The reported status is 503, from ToHttpStatusCode(ConnectionError).
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    requestResponse = new RequestResponse<T>
                    {
                        Success = false,
                        ErrorMessage = "Internet not reachable!",
                        Data = default,
                        StatusCode = (int)ToHttpStatusCode(UnityWebRequest.Result.ConnectionError)
                    };
                    return requestResponse;
                }

                // A token is fetched only when none is held. If Authenticate fails, the token
                // stays empty, CreateWebRequest returns null, and the call ends in the
                // creation-error response below.
                if (string.IsNullOrEmpty(AuthToken))
                {
                    await Authenticate();
                }

                // The login path is sent unchanged, with the caller's method and body, to that
                // gateway route. Every other path is wrapped in an envelope and always posted to
                // gateway/sendRequest.
                if (url == "gateway/login")
                {
                    Debug.Log("Login -> Antes de CreateWebRequest");
                    currRequest = CreateWebRequest(CreateRequestURL(url), requestMethod, jsonBody);
                } else
                {
                    // The method travels as the enum name, such as POST, and the JSON body travels
                    // as a string field beside the path and session id.
                    var request = new { url = url, method = requestMethod.ToString(), sessionId = cookie, body = jsonBody };
                    Debug.Log(" nao é Login -> Antes de CreateWebRequest -> " + TALDERENJson.Serialize(request));
                    currRequest = CreateWebRequest(CreateRequestURL("gateway/sendRequest"), RestMethodType.POST, TALDERENJson.Serialize(request));
                }
                Debug.Log("Request Finalizado");

                // Null means either the method is not one that CreateWebRequest handles or no
                // token is held.
                if (currRequest == null)
                {
                    TALDERENUtils.PrintError("Error creating web request! Unsupported method or token is null or invalid!", null, "[TALDEREN WEBGL REQUEST]");

                    requestResponse = new RequestResponse<T>
                    {
                        Success = false,
                        ErrorMessage = "Error creating web request! Unsupported method or token is null or invalid!",
                        Data = default,
                        StatusCode = 0
                    };
                    return requestResponse;
                }

                // The SDK state changes only once a request exists, just before sending. The early
                // returns above leave it untouched.
                TALDEREN.State = newState;

                Debug.Log("Antes de criar um request");
                // Awaiting through UniTask throws UnityWebRequestException on an error result.
                // Swallowing it lets the response code and result be inspected afterwards.
                try
                {
                    await currRequest!.SendWebRequest();
                }
                catch (UnityWebRequestException)
                {
                    // Error results are read from currRequest below.
                }
                Debug.Log("Depois de criar um request");

                // CheckAuthentication fails on a 401 or a status outside 2xx, which leads to
                // re-authentication and a repeat until the retry limit is reached.
                if (!CheckAuthentication(currRequest)) //Return if request failed or re-authenticate
                {
                    // Trace with a limit of 3: failed checks raise the count 0→1→2→3, with a
                    // repeat each time, and the fourth failed check in a row returns here. The
                    // count is not reset on this path.
                    if (retryNumber >= MAX_RETRIES)
                    {
                        Debug.LogWarning("Max retries reached! Skipping current request...");

                        requestResponse = new RequestResponse<T>
                        {
                            Success = false,
                            ErrorMessage = "Max retries reached! Skipping request",
                            Data = default,
                            StatusCode = 0
                        };
                        return requestResponse;
                    }

                    retryNumber += 1;
                    await Authenticate();
                    // The repeat builds, sends and disposes its own request. The finally below
                    // disposes this one after the repeat returns.
                    requestResponse = await CreateRequestAsync<T>(url, jsonBody, requestMethod, newState, authenticate);

                    return requestResponse;
                }
                // Reset whenever the check passes. Connection errors and non-401 HTTP errors pass
                // it, so they reset the count too.
                retryNumber = 0;

                // Only results that passed CheckAuthentication get here: connection errors and
                // HTTP errors other than 401. The status is derived from the result, not from the
                // server's code, so a 404 is reported as 400.
                if (currRequest.result == UnityWebRequest.Result.ConnectionError ||
                    currRequest.result == UnityWebRequest.Result.ProtocolError) //Check if server returned some error.
                {
                    currRequest.Dispose(); //Destroy web request

                    requestResponse = new RequestResponse<T>
                    {
                        Success = false,
                        ErrorMessage = currRequest.error,
                        Data = default,
                        StatusCode = (int)ToHttpStatusCode(currRequest.result)
                    };
                    return requestResponse;
                }

                string response = null;

                try //Try getting response data
                {
                    byte[] data = currRequest.downloadHandler.data;

                    response = Encoding.UTF8.GetString(data);

                    // Every body must parse as a JSON object, whether or not this is a login. An
                    // array or plain text throws and ends in the parsing-failure response.
                    JObject responseJson = JObject.Parse(response);
                    if (url == "gateway/login")
                    {
                        // If the connectsid field is missing, this gives a null value, which is
                        // still stored under the connectsid key.
                        string connectSidValue = (string)responseJson["connectsid"];

                        var cookies = new Dictionary<string, string>
                {
                    { "connectsid", connectSidValue }
                };

                        if (cookies.Count > 0)
                        {
                            // The same text that was parsed for the cookie is deserialized again
                            // into T.
                            requestResponse = new RequestResponse<T>
                            {
                                Success = true,
                                ErrorMessage = null,
                                Data = TALDERENJson.Deserialize<T>(response),
                                StatusCode = (int)ToHttpStatusCode(currRequest.result),
                                Cookies = cookies
                            };
                        }
                        else
                        {
                            requestResponse = new RequestResponse<T>
                            {
                                Success = true,
                                ErrorMessage = null,
                                Data = TALDERENJson.Deserialize<T>(response),
                                StatusCode = (int)ToHttpStatusCode(currRequest.result)
                            };
                        }

                    } else
                    {
                        requestResponse = new RequestResponse<T>
                        {
                            Success = true,
                            ErrorMessage = null,
                            Data = TALDERENJson.Deserialize<T>(response),
                            StatusCode = (int)ToHttpStatusCode(currRequest.result)
                        };
                    }
                }
                catch (Exception e)
                {
                    // One handler covers read, decode, parse and deserialize failures. Success is
                    // false, while StatusCode still comes from the transport result, usually 200.
                    Debug.LogError("Failed to process the response from Web GL Request: Error Message " + e.Message);

                    requestResponse = new RequestResponse<T>
                    {
                        Success = false,
                        ErrorMessage = "Internal error parsing response Data, skipping request!",
                        Data = default,
                        StatusCode = (int)ToHttpStatusCode(currRequest.result)
                    };
                }
            }
            finally
            {
                // Runs on every exit, including the early returns and the return after a recursive
                // repeat.
                if (currRequest != null)
                {
                    currRequest.Dispose(); //Destroy web request
                }
            }

            return requestResponse;
        }

        /// <summary>
        /// The main send path. The envelope's session id is the active user session's ConnectSID.
        /// Repeats recurse into this same method with the same arguments, so each one runs the
        /// whole flow again, including the reachability check and the state change.
        /// </summary>
        internal override async UniTask<RequestResponse<T>> CreateRequestAsync<T>(string url, string jsonBody, RestMethodType requestMethod, TALDERENState newState, bool authenticate)
        {
            RequestResponse<T> requestResponse;
            UnityWebRequest currRequest=null;

            try
            {                                                       //Create web request
                currRequest = null;

                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    requestResponse = new RequestResponse<T>
                    {
                        Success = false,
                        ErrorMessage = "Internet not reachable!",
                        Data = default,
                        StatusCode = (int)ToHttpStatusCode(UnityWebRequest.Result.ConnectionError)
                    };
                    return requestResponse;
                }

                if (string.IsNullOrEmpty(AuthToken))
                {
                    await Authenticate();
                }

                if (url == "gateway/login")
                {
                    Debug.Log("Login -> Antes de CreateWebRequest");
                    currRequest = CreateWebRequest(CreateRequestURL(url), requestMethod, jsonBody);
                } else
                {
                    // Without an active session, currRequest stays null, so the creation-error
                    // response below is returned without any network call.
                    TALDERENUser activeUserSession = TALDEREN.GetActiveUserSession();
                    if (activeUserSession != null)
                    {
                        var request = new { url = url, method = requestMethod.ToString(), sessionId = activeUserSession.UserCookie.ConnectSID, body = jsonBody };
                        Debug.Log(" nao é Login -> Antes de CreateWebRequest -> " + TALDERENJson.Serialize(request));
                        currRequest = CreateWebRequest(CreateRequestURL("gateway/sendRequest"), RestMethodType.POST, TALDERENJson.Serialize(request));
                    }

                }
                Debug.Log("Request Finalizado");

                if (currRequest == null)
                {
                    TALDERENUtils.PrintError("Error creating web request! Unsupported method or token is null or invalid!", null, "[TALDEREN WEBGL REQUEST]");
                    
                    requestResponse = new RequestResponse<T>
                    {
                        Success = false,
                        ErrorMessage = "Error creating web request! Unsupported method or token is null or invalid!",
                        Data = default,
                        StatusCode = 0
                    };
                    return requestResponse;
                }

                // Set to the caller's state only after the request is built. The offline and
                // creation-error returns skip it.
                TALDEREN.State = newState;

                Debug.Log("Antes de criar um request");
                try
                {
                    await currRequest!.SendWebRequest();
                }
                catch (UnityWebRequestException)
                {
                    // Error results are read from currRequest below.
                }
                Debug.Log("Depois de criar um request");


                // When the check fails here, this method is called again after Authenticate has
                // replaced the shared token.
                if (!CheckAuthentication(currRequest)) //Return if request failed or re-authenticate
                {
                    if (retryNumber >= MAX_RETRIES)
                    {
                        Debug.LogWarning("Max retries reached! Skipping current request...");
                        
                        requestResponse = new RequestResponse<T>
                        {
                            Success = false,
                            ErrorMessage = "Max retries reached! Skipping request",
                            Data = default,
                            StatusCode = 0
                        };
                        return requestResponse;
                    }                    
                    retryNumber += 1;
                    await Authenticate();
                    requestResponse = await CreateRequestAsync<T>(url, jsonBody, requestMethod, newState, authenticate);
                    
                    return requestResponse;
                }
                // A passing check clears the count for the whole instance, not only for this call.
                retryNumber = 0;

                // A connection error is reported as 503 and any protocol error as 400, whatever
                // the server returned.
                if (currRequest.result == UnityWebRequest.Result.ConnectionError ||
                    currRequest.result == UnityWebRequest.Result.ProtocolError) //Check if server returned some error.
                {
                    currRequest.Dispose(); //Destroy web request
                    
                    requestResponse = new RequestResponse<T>
                    {
                        Success = false,
                        ErrorMessage = currRequest.error,
                        Data = default,
                        StatusCode = (int)ToHttpStatusCode(currRequest.result)
                    };
                    return requestResponse;
                }

                string response = null;

                try //Try getting response data
                {
                    byte[] data = currRequest.downloadHandler.data;

                    response = Encoding.UTF8.GetString(data);

                    JObject responseJson = JObject.Parse(response);
                    // Only the login reply yields a cookie. Other replies are just deserialized
                    // into T.
                    if (url == "gateway/login")
                    {
                        string connectSidValue = (string)responseJson["connectsid"];

                        var cookies = new Dictionary<string, string>
                {
                    { "connectsid", connectSidValue }
                };

                        if (cookies.Count > 0)
                        {
                            requestResponse = new RequestResponse<T>
                            {
                                Success = true,
                                ErrorMessage = null,
                                Data = TALDERENJson.Deserialize<T>(response),
                                StatusCode = (int)ToHttpStatusCode(currRequest.result),
                                Cookies = cookies
                            };
                        }
                        else
                        {
                            requestResponse = new RequestResponse<T>
                            {
                                Success = true,
                                ErrorMessage = null,
                                Data = TALDERENJson.Deserialize<T>(response),
                                StatusCode = (int)ToHttpStatusCode(currRequest.result)
                            };
                        }

                    } else
                    {
                        requestResponse = new RequestResponse<T>
                        {
                            Success = true,
                            ErrorMessage = null,
                            Data = TALDERENJson.Deserialize<T>(response),
                            StatusCode = (int)ToHttpStatusCode(currRequest.result)
                        };
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Failed to process the response from Web GL Request: Error Message " + e.Message);

                    requestResponse = new RequestResponse<T>
                    {
                        Success = false,
                        ErrorMessage = "Internal error parsing response Data, skipping request!",
                        Data = default,
                        StatusCode = (int)ToHttpStatusCode(currRequest.result)
                    };
                }
            }
            finally
            {
                if (currRequest != null)
                {
                    currRequest.Dispose(); //Destroy web request
                }
            }

            return requestResponse;
        }
        
        
        /// <summary>
        /// Fetches raw bytes through the gateway's image route, with the avatar path placed in the
        /// envelope. The envelope's body is the first parameter's key and its method field is the
        /// first parameter's value. Unlike the other senders, it throws when the player is not
        /// running, when offline or when there is no session, and returns null on the other
        /// failures.
        /// </summary>
        internal override async UniTask<byte[]> CreateRawRequestAsync(string request, Dictionary<string, string> parameters, RestMethodType requestMethod)
        {
            byte[] response;
            UnityWebRequest currRequest;
            TALDERENUser activeUserSession;
            
            if (!Application.isPlaying)
                throw new Exception("Application not running!");
            if (Application.internetReachability == NetworkReachability.NotReachable)
                throw new TALDERENException("Internet not reachable!");

            activeUserSession = TALDEREN.GetActiveUserSession();
            if (activeUserSession == null)
                throw new TALDERENException("No active user session! Not creating request: " + request);

            // Uses the same shared token as the JSON senders, so a token fetched by either kind of
            // call serves both.
            if (string.IsNullOrEmpty(AuthToken))
            {
                await Authenticate();
            }


            // LINQ First throws InvalidOperationException on an empty dictionary. With several
            // pairs, only the first in enumeration order is sent.
            var firstParam = parameters.First();
            
            var reqJson = new
            {
                url = "api/avatars/getbyid",
                body = firstParam.Key,
                sessionId = activeUserSession.UserCookie.ConnectSID,
                method = firstParam.Value
            };

            // Always a POST with a JSON envelope. CreateWebRequest returns null when no token
            // could be obtained.
            currRequest = CreateWebRequest(CreateRequestURL("gateway/image"), RestMethodType.POST, TALDERENJson.Serialize(reqJson));
            
            
            if (currRequest == null)
            {
                TALDERENUtils.PrintError("Request creation failed: Method unsupported or token invalid/null", null, "[TALDEREN WEBGL REQUEST]");
                return null;
            }

            try
            {
                await currRequest.SendWebRequest();
            }
            catch (UnityWebRequestException)
            {
                // Error results are read from currRequest below.
            }
                
            // Same retry rule and shared counter as the JSON senders. A repeat re-runs the player,
            // reachability and session checks.
            if (!CheckAuthentication(currRequest))
            {
                if(retryNumber >= MAX_RETRIES)
                {
                    TALDERENUtils.PrintWarning("Max retries reached! Skipping current request...", null, "[TALDEREN WEBGL REQUEST]");
                    return null;
                }
                    
                retryNumber += 1;
                await Authenticate();

                return await CreateRawRequestAsync(request, parameters, requestMethod); //Restart request because of token
            }
            retryNumber = 0;
            
            // Logs the status derived from the result, for example 400 for any protocol error,
            // then returns null instead of throwing.
            if (currRequest.result == UnityWebRequest.Result.ConnectionError ||
                currRequest.result == UnityWebRequest.Result.ProtocolError)
            {
                currRequest.Dispose();
                TALDERENUtils.PrintError("Error Status Code -> " + (int)ToHttpStatusCode(currRequest.result), null, "[TALDEREN WEBGL REQUEST]");
                return null;
            }
            
            try
            {
                // These are the raw response bytes, returned without decoding or parsing.
                response = currRequest.downloadHandler.data;
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("Response processing failed:  " + e.Message, null, "[TALDEREN WEBGL REQUEST]");
                return null;
            }
            finally
            {
                // Runs on both the success path and the catch path.
                currRequest.Dispose();
            }
            

            return response;
        }

        /// <summary>
        /// This requester does not support file uploads; every call throws NotSupportedException.
        /// </summary>
        internal override UniTask<T> SendFile<T>(string url, byte[] fileBytes, string filename, string contentType, RestMethodType restMethodType,Dictionary<string,object> parameters, bool authenticate=true)
        {
            throw new NotSupportedException();
        }
        
        //Private functions
        private static async UniTask Authenticate()
        {

            // Posts the configured app ID as JSON to the gateway's authenticate route, without the
            // token header, and stores the reply's token for every instance. Failures are only
            // logged, so callers carry on and fail later when CreateWebRequest finds no token.
            AuthenticateGatewayRequest request = new AuthenticateGatewayRequest
            {
                appID = TALDERENConfigurations.Instance.AppID
            };

            string json = TALDERENJson.Serialize(request);

            UnityWebRequest authRequest = new UnityWebRequest(CreateRequestURL("gateway/authenticate"), "POST");
            authRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json ?? "{}"));
            authRequest.downloadHandler = new DownloadHandlerBuffer();
            
            authRequest.SetRequestHeader("Content-Type", "application/json");
            try
            {
                await authRequest.SendWebRequest();
            }
            catch (UnityWebRequestException)
            {
                // Error results are read from authRequest below.
            }

            // A rejected or unreachable gateway leaves AuthToken unchanged.
            if (authRequest.result == UnityWebRequest.Result.ConnectionError || authRequest.result == UnityWebRequest.Result.ProtocolError) //Log an error if authentication request fails
            {
                TALDERENUtils.PrintError("Error when authenticating! Error from the gateway", null, "[TALDEREN WEBGL REQUEST]");
                return;
            }

            try //Get token from authentication request
            {
                byte[] data = authRequest.downloadHandler.data;
                // A reply that fails to decode or deserialize throws into the catch and leaves
                // AuthToken unchanged. A reply whose token field is null sets AuthToken to null.
                AuthToken = TALDERENJson.Deserialize<GatewayResponseAuth>(Encoding.UTF8.GetString(data)).token;
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("Error while parsing gateway response. Error: " + e.Message, null, "[TALDEREN WEBGL REQUEST]");
            }
            finally
            {
                authRequest.Dispose(); //Dispose request
            }
        }

        /// <summary>
        /// False for a 401 and for a status outside 2xx, which re-authenticate and retry. A connection
        /// or protocol error is left to the caller, which reports it.
        /// </summary>
        private static bool CheckAuthentication(UnityWebRequest currRequest)
        {
            // Checked before the result, because a 401 also counts as a protocol error and would
            // otherwise be let through by the next check.
            if ((int)currRequest.responseCode == 401) //Token expired or invalid
            {
                TALDERENUtils.PrintError("Token invalid or expired! Re-trying authentication...", null, "[TALDEREN WEBGL REQUEST]");
                return false;
            }

            // Other connection and HTTP errors pass, so the caller reports them without
            // re-authenticating.
            if( currRequest.result == UnityWebRequest.Result.ConnectionError || currRequest.result == UnityWebRequest.Result.ProtocolError) //Check if server returned some error.
            {
                    TALDERENUtils.PrintError("Error when checking the current token! Error returned from the gateway. Error: " + currRequest.error, null, "[TALDEREN WEBGL REQUEST]");
                    return true;
                }

            // Reached only for results that are not errors. A code outside 200..299 there still
            // triggers re-authentication.
            if ((int)currRequest.responseCode < 200 || (int)currRequest.responseCode >= 300)
            {
                TALDERENUtils.PrintError("Error while trying to check the current token! Check logs for more information \n Response with status: " + currRequest.responseCode, null, "[TALDEREN WEBGL REQUEST]");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a request with a buffered download for the four handled methods. POST and PUT
        /// send the body with a JSON content type; GET and DELETE send no body. The token check
        /// runs after construction, so a request is returned only when it carries the token header.
        /// </summary>
        private static UnityWebRequest CreateWebRequest(string requestURL, RestMethodType requestMethod, string jsonBody)
        {
            UnityWebRequest newRequest;
            switch (requestMethod)
            {
                case RestMethodType.POST:
                    newRequest = new UnityWebRequest(requestURL, "POST");
                    // A null body is sent as an empty JSON object.
                    newRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(jsonBody ?? "{}"));
                    newRequest.downloadHandler = new DownloadHandlerBuffer();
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
                    // Any method other than POST, PUT, GET or DELETE gets no request. Callers turn
                    // the null into a creation-error result.
                    return null; //Unsuported methods returns null request 
            }

            if (string.IsNullOrEmpty(AuthToken))
            {
                return null;
            }
            newRequest.SetRequestHeader(AuthHeader, AuthToken); //Set authentication header
            return newRequest;
        }

        private static string CreateRequestURL(string url)
        {
            if (string.IsNullOrEmpty(Configurations.GatewayPort))
            {
                return  Configurations.GatewayProtocol + Configurations.GatewayHost + "/" + url;
            }

            return  Configurations.GatewayProtocol + Configurations.GatewayHost + ":" + Configurations.GatewayPort + "/" + url;
        }
        
        /// <summary>
        /// Builds a query string. For example, base "x" with a=1 and b=2 gives "x?a=1&amp;b=2",
        /// with pairs in dictionary enumeration order. A null or empty dictionary returns the base
        /// unchanged.
        /// </summary>
        private static string AddParameterToURL(string baseUrl, Dictionary<string,string> parameters)
        {
            var combinedUrl = new StringBuilder(baseUrl);
            if (parameters != null && parameters.Count > 0)
            {
                combinedUrl.Append("?");
                // Add parameters to the URL
                foreach (var param in parameters)
                {
                    // Keys and values are escaped separately, so '=' or '&' inside them cannot
                    // split a pair.
                    combinedUrl.Append(UnityWebRequest.EscapeURL(param.Key) + "=" + UnityWebRequest.EscapeURL(param.Value) + "&");
                }
                // Removes the trailing ampersand left by the loop.
                combinedUrl.Length-- ;
            }
            return combinedUrl.ToString();
        }
        
        /// <summary>
        /// Maps a transport result to an HTTP status: Success gives 200, ConnectionError 503,
        /// ProtocolError 400, DataProcessingError 500, and any other result, such as InProgress,
        /// 400. The server's own code is never consulted.
        /// </summary>
        public static HttpStatusCode ToHttpStatusCode(UnityWebRequest.Result result)
        {
            switch (result)
            {
                case UnityWebRequest.Result.Success:
                    return HttpStatusCode.OK;
                case UnityWebRequest.Result.ConnectionError:
                    return HttpStatusCode.ServiceUnavailable;
                case UnityWebRequest.Result.ProtocolError:
                    return HttpStatusCode.BadRequest;
                case UnityWebRequest.Result.DataProcessingError:
                    return HttpStatusCode.InternalServerError;
                default:
                    return HttpStatusCode.BadRequest;
            }
        }
        
        /// <summary>
        /// Sends a plain GET without the gateway envelope or the token header and returns the
        /// server's response code. The "maintenance/" path is replaced with a fixed absolute
        /// address; any other url is used exactly as given.
        /// </summary>
        internal override async UniTask<int> CreateSimpleRequestStatusCode(string url)
        {

            if (url == "maintenance/")
            {
                url = "https://games.example/maintenance/";
                Debug.Log("New Link => " + url); 
            }
            
            // The using block disposes the request on each return.
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                var operation = request.SendWebRequest();

                // Polls once per frame with UniTask.Yield instead of awaiting the operation, so an
                // error result does not throw and its code can still be read.
                while (!operation.isDone)
                {
                    await UniTask.Yield();
                }

                // Every branch returns responseCode, so a 500, any other protocol error and a
                // success all yield the server's own code.
                if (request.result == UnityWebRequest.Result.ProtocolError)
                {
                    if (request.responseCode == 500)
                    {
                        return (int)request.responseCode;
                    }

                    var statusCode = request.responseCode;
                    
                    return (int)statusCode;

                }
                else
                { 
                    return (int)request.responseCode;
                }
            }
        }

    }
}
