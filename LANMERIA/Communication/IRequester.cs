/*
 * Declares the transport each platform supplies: typed JSON requests with a RequestResponse
 * result, a variant that carries a cookie, raw byte requests, file uploads with extra parameters,
 * and a probe that returns only a status code.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using LANMERIA.Data;

namespace LANMERIA.Communication {
    internal abstract class IRequester {
        internal abstract UniTask<RequestResponse<T>> CreateRequestAsync<T> (string url,
            string jsonBody, RestMethodType requestMethod, TALDERENState newState, bool authenticate);

        internal abstract UniTask<byte[]> CreateRawRequestAsync (string request, Dictionary<string, string> parameters,
            RestMethodType requestMethod);

        internal abstract UniTask<T> SendFile<T>(string url, byte[] fileBytes, string filename, string contentType,
            RestMethodType restMethodType, Dictionary<string, object> parameters, bool authenticate = true);

        internal abstract UniTask<RequestResponse<T>> CreateRequestWithCookie<T> (string url,
            string jsonBody, RestMethodType requestMethod, TALDERENState newState, bool authenticate, string cookie);

        /// <summary>
        /// The handler turns an exception thrown here into -1.
        /// </summary>
        internal abstract UniTask<int> CreateSimpleRequestStatusCode (string url);
        
    }
}
