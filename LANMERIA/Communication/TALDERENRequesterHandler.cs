/*
 * Exposes one process-wide request entry point that forwards each call to a platform-specific
 * IRequester. The constructor chooses that requester once. Each method catches exceptions from the
 * requester and turns them into a failed result: a RequestResponse with StatusCode 500, -1 or
 * null. InitializeRequester must run before Instance is used.
 */
using System;
using System.Collections.Generic;
using LANMERIA.Data;
using LANMERIA.Serializers;
using LANMERIA.Users;
using Cysharp.Threading.Tasks;


namespace LANMERIA.Communication
{
    internal class TALDERENRequesterHandler
    {
        /// <summary>
        /// Stays null until InitializeRequester runs. A second call keeps the existing instance.
        /// </summary>
        internal static TALDERENRequesterHandler Instance;

        internal static void InitializeRequester()
        {
            if (Instance == null)
            {
                Instance = new TALDERENRequesterHandler();
            }
        }

	    private IRequester _requester;
	    
	    private TALDERENRequesterHandler()
	    {
		    // WebGL and Telegram builds get WebGLRequester, and every other platform gets
		    // DefaultRequester. The choice is fixed for the instance's lifetime.
		    if (TALDEREN.IsWebGL || TALDEREN.IsTelegram)
		    {
			    _requester = new WebGLRequester();
		    }
		    else
		    {
			    _requester = new DefaultRequester();
		    }
	    }
	    
        internal async UniTask<int> CreateSimpleRequestStatusCode(string url)
        {
            try
            {
                return await _requester.CreateSimpleRequestStatusCode(url);
            }
            catch (Exception)
            {
                TALDERENUtils.Print("Error when trying to get Maintenance", null, "[TALDEREN REQUEST]");
                // -1 cannot be an HTTP status, so callers can tell a thrown exception apart from a
                // server reply.
                return -1;
            }
        }
	    
	    internal async UniTask<RequestResponse<T>> CreateRequestAsync<T>(string endpoint, string jsonBody,
		    RestMethodType method, TALDERENState state, bool authenticate = true)
	    {
		    try
		    {
			    var responseSuccess = await _requester.CreateRequestAsync<T>(endpoint, jsonBody, method, state, authenticate);

			    // Copies every field from the requester's response, so a non-success reply from
			    // the server passes through unchanged.
			    return new RequestResponse<T>()
			    {
				    Success = responseSuccess.Success,
				    Data = responseSuccess.Data,
				    ErrorMessage = responseSuccess.ErrorMessage,
				    StatusCode = responseSuccess.StatusCode,
				    Cookies = responseSuccess.Cookies
			    };
		    }
		    catch (Exception e)
		    {
			    TALDERENUtils.PrintError(e.Message);
			    // The 500 is produced here for any thrown exception rather than received from a
			    // server, and Cookies stays unset.
			    return new RequestResponse<T>()
			    {
				    StatusCode = 500,
				    Success = false,
				    Data = default,
				    ErrorMessage = e.Message
			    };
		    }
	    }

	    internal async UniTask<RequestResponse<T>> CreateRequestWithCookieAsync<T>(string url, string jsonBody,
		    RestMethodType requestMethod, TALDERENState newState, string _cookie, bool authenticate = true)
	    {
		    try
		    {
			    var responseSuccess = await _requester.CreateRequestWithCookie<T>(url, jsonBody, requestMethod, newState, authenticate, _cookie);

			    return new RequestResponse<T>()
			    {
				    Success = responseSuccess.Success,
				    Data = responseSuccess.Data,
				    ErrorMessage = responseSuccess.ErrorMessage,
				    StatusCode = responseSuccess.StatusCode,
				    Cookies = responseSuccess.Cookies
			    };
		    }
		    catch (Exception e)
		    {
			    TALDERENUtils.PrintError(e.Message);
			    return new RequestResponse<T>()
			    {
				    StatusCode = 500,
				    Success = false,
				    Data = default,
				    ErrorMessage = e.Message
			    };
		    }
	    }

	    internal async UniTask<byte[]> CreateSDKImageRequestAsync (string request,
		    Dictionary<string, string> parameters, RestMethodType requestMethod)
	    {
		    try
		    {
			    return await _requester.CreateRawRequestAsync(request, parameters, requestMethod);
		    }
		    catch (Exception e)
		    {
			    TALDERENUtils.PrintError("Error when making the request $" + request + ": Error Message: " + e.Message, null, "[TALDEREN REQUEST]");
			    // A thrown exception yields null instead of a byte array.
			    return null;
		    }
	    }
        
	    internal async UniTask<RequestResponse<T>> SendFile<T>(string url, byte[] fileBytes, string filename, string contentType,
		    RestMethodType restMethodType, Dictionary<string, object> parameters, bool authenticate = true)
	    {
		    try
		    {
			    var responseData = await _requester.SendFile<T>(url, fileBytes, filename, contentType, restMethodType, parameters, authenticate);

			    // Any SendFile call that returns without throwing is reported as Success with
			    // status 200, because the requester returns only the data.
			    return new RequestResponse<T>
			    {
				    Success = true,
				    Data = responseData,
				    ErrorMessage = "",
				    StatusCode = 200
			    };
		    }
		    catch (Exception e)
		    {
			    TALDERENUtils.PrintError(e.Message);
			    return new RequestResponse<T>()
			    {
				    StatusCode = 500,
				    Success = false,
				    Data = default,
				    ErrorMessage = e.Message
			    };
		    }
	    }

	    
	    internal async UniTask<BlockChainInfo> RefreshBlockChainInfo(TALDERENUser currentUser)
	    {
		    try
		    {
			    // Sends an authenticated GET with no body and returns Data without checking
			    // Success. A thrown exception yields null instead.
			    var res = await _requester.CreateRequestAsync<BlockChainInfo>("eos/chainInfoExtended",
				    null, RestMethodType.GET, TALDERENState.OTHER, true);

			    return res.Data;
		    }
		    catch (Exception e)
		    {
			    TALDERENUtils.PrintError("Error while refreshing the Bloch Chain settings! Error: " + e.Message);
			    return null;
		    }
	    }
    }
}
