using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Cysharp.Threading.Tasks;
using LANMERIA.Configurations;
using LANMERIA.Data;
using LANMERIA.Exceptions;
using LANMERIA.Serializers;
using RestSharp;
using UnityEngine;

namespace LANMERIA.Communication
{
    /// <summary>
    /// Requester for the editor, desktop and mobile builds: every call goes straight to the backend
    /// over RestSharp, carrying the session cookie of the active user when asked to authenticate.
    /// The backend answers with the {success, errorMessage, data} envelope of RequestResponse.
    /// </summary>
    internal class DefaultRequester : IRequester
    {
        /// <summary>
        /// Name of the backend's session cookie; its value is the ConnectSID of a SessionCookie.
        /// </summary>
        internal const string SESSION_COOKIE_NAME = "connect.sid";

        private static RestClient _client;

        internal override async UniTask<RequestResponse<T>> CreateRequestAsync<T>(string url, string jsonBody,
            RestMethodType requestMethod, TALDERENState newState, bool authenticate)
        {
            SessionCookie? cookie = authenticate ? TALDEREN.GetActiveUserSession()?.UserCookie : null;
            return await SendEnvelopeAsync<T>(url, jsonBody, ToMethod(requestMethod), newState, cookie);
        }

        internal override async UniTask<RequestResponse<T>> CreateRequestWithCookie<T>(string url, string jsonBody,
            RestMethodType requestMethod, TALDERENState newState, bool authenticate, string cookie)
        {
            SessionCookie? sessionCookie = authenticate
                ? new SessionCookie { CookieFieldName = SESSION_COOKIE_NAME, ConnectSID = cookie }
                : (SessionCookie?)null;
            return await SendEnvelopeAsync<T>(url, jsonBody, ToMethod(requestMethod), newState, sessionCookie);
        }

        /// <summary>
        /// The parameters go in the query string; the answer's bytes are returned as they came, or
        /// null when the backend answers with an error status.
        /// </summary>
        internal override async UniTask<byte[]> CreateRawRequestAsync(string request, Dictionary<string, string> parameters,
            RestMethodType requestMethod)
        {
            RestRequest restRequest = CreateRestRequest(request, ToMethod(requestMethod), TALDEREN.GetActiveUserSession()?.UserCookie);
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                    restRequest.AddQueryParameter(parameter.Key, parameter.Value);
            }

            IRestResponse response = await Client.ExecuteAsync(restRequest);
            if (!response.IsSuccessful)
            {
                TALDERENUtils.PrintError($"Error when requesting {request}: {(int)response.StatusCode} {response.ErrorMessage ?? response.Content}",
                    null, TALDERENUtils.TALDERENLogIdentifier.TALDEREN_REQUEST);
                return null;
            }

            return response.RawBytes;
        }

        /// <summary>
        /// Posts the file and the parameters as multipart form data. Throws when the backend does
        /// not accept it, so the handler reports the failure.
        /// </summary>
        internal override async UniTask<T> SendFile<T>(string url, byte[] fileBytes, string filename, string contentType,
            RestMethodType restMethodType, Dictionary<string, object> parameters, bool authenticate = true)
        {
            SessionCookie? cookie = authenticate ? TALDEREN.GetActiveUserSession()?.UserCookie : null;
            RestRequest request = CreateRestRequest(url, ToMethod(restMethodType), cookie);
            request.AlwaysMultipartFormData = true;
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                    request.AddParameter(parameter.Key, FormValue(parameter.Value));
            }
            request.AddFile("file", fileBytes, filename, contentType);

            RequestResponse<T> response = ReadEnvelope<T>(await Client.ExecuteAsync<RequestResponse<T>>(request));
            if (!response.Success)
                throw new TALDERENRequestException(response.ErrorMessage);

            return response.Data;
        }

        /// <summary>
        /// Plain GET of an absolute URL, without session, returning the HTTP status; 0 when no
        /// answer arrived. "maintenance/" is asked of the current backend.
        /// </summary>
        internal override async UniTask<int> CreateSimpleRequestStatusCode(string url)
        {
            if (url == "maintenance/")
                url = BaseUrl + "/" + url;

            IRestResponse response = await new RestClient(url).ExecuteAsync(new RestRequest(Method.GET));
            return (int)response.StatusCode;
        }

        /// <summary>
        /// Shared by the editor requester: sends one call and reads the envelope, with the status
        /// code and the cookies the backend set.
        /// </summary>
        internal static async UniTask<RequestResponse<T>> SendEnvelopeAsync<T>(string url, string jsonBody, Method method,
            TALDERENState newState, SessionCookie? cookie)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return new RequestResponse<T>
                {
                    Success = false,
                    ErrorMessage = "Internet not reachable!",
                    Data = default,
                    StatusCode = (int)HttpStatusCode.ServiceUnavailable
                };
            }

            RestRequest request = CreateRestRequest(url, method, cookie);
            if (jsonBody != null && method != Method.GET)
                request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);

            TALDEREN.State = newState;
            return ReadEnvelope<T>(await Client.ExecuteAsync<RequestResponse<T>>(request));
        }

        /// <summary>
        /// Shared by the editor requester: the raw bytes of a call, or null on an error status.
        /// </summary>
        internal static async UniTask<byte[]> SendRawAsync(string url, string jsonBody, Method method, SessionCookie? cookie)
        {
            RestRequest request = CreateRestRequest(url, method, cookie);
            if (jsonBody != null && method != Method.GET)
                request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);

            IRestResponse response = await Client.ExecuteAsync(request);
            return response.IsSuccessful ? response.RawBytes : null;
        }

        private static RequestResponse<T> ReadEnvelope<T>(IRestResponse<RequestResponse<T>> response)
        {
            // A transport failure or a body that is not the envelope gives a failed response
            // carrying the reason, never an exception.
            RequestResponse<T> envelope = response.Data ?? new RequestResponse<T>
            {
                Success = false,
                ErrorMessage = response.ErrorMessage ?? $"Invalid response from the server ({(int)response.StatusCode})",
                Data = default
            };

            envelope.StatusCode = (int)response.StatusCode;
            envelope.Cookies = response.Cookies.ToDictionary(cookie => cookie.Name, cookie => cookie.Value);
            return envelope;
        }

        private static RestRequest CreateRestRequest(string url, Method method, SessionCookie? cookie)
        {
            var request = new RestRequest(url, method, DataFormat.Json);
            if (cookie.HasValue && !string.IsNullOrEmpty(cookie.Value.ConnectSID))
                request.AddCookie(string.IsNullOrEmpty(cookie.Value.CookieFieldName) ? SESSION_COOKIE_NAME : cookie.Value.CookieFieldName,
                    cookie.Value.ConnectSID);
            return request;
        }

        /// <summary>
        /// The backend address of the selected backend, e.g. "http://localhost:3000/api".
        /// </summary>
        private static string BaseUrl => TALDERENConfigurations.Instance.RequestStarter + TALDERENConfigurations.Instance.CurrentHost;

        /// <summary>
        /// One client per backend address, kept while the address stays the same.
        /// </summary>
        private static RestClient Client
        {
            get
            {
                string baseUrl = BaseUrl;
                if (_client == null || _client.BaseUrl.OriginalString != baseUrl)
                {
                    var client = new RestClient(baseUrl);
                    client.UseSerializer(() => new NewtonsoftJsonSerializer());
                    _client = client;
                }

                return _client;
            }
        }

        private static Method ToMethod(RestMethodType method)
        {
            switch (method)
            {
                case RestMethodType.PUT: return Method.PUT;
                case RestMethodType.POST: return Method.POST;
                case RestMethodType.DELETE: return Method.DELETE;
                // FETCH reads like GET.
                default: return Method.GET;
            }
        }

        /// <summary>
        /// Form fields are text: bytes travel as Base64, as Newtonsoft writes them in JSON bodies.
        /// </summary>
        private static string FormValue(object value) =>
            value is byte[] bytes ? Convert.ToBase64String(bytes) : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
