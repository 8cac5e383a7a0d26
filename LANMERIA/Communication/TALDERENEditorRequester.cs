using Cysharp.Threading.Tasks;
using RestSharp;

namespace LANMERIA.Communication
{
    /// <summary>
    /// Requester of the developer account: the same REST calls as the default requester, with the
    /// developer's own session cookie instead of the active player's.
    /// </summary>
    internal class TALDERENEditorRequester
    {
        internal static TALDERENEditorRequester Instance { get; } = new TALDERENEditorRequester();

        private TALDERENEditorRequester()
        {
        }

        internal UniTask<RequestResponse<T>> CreateRequestAsync<T>(string route, string body, Method method, SessionCookie cookie) =>
            DefaultRequester.SendEnvelopeAsync<T>(route, body, method, TALDERENState.OTHER, cookie);

        /// <summary>
        /// Returns the raw response bytes, or null when the backend answers with an error.
        /// </summary>
        internal UniTask<byte[]> CreateRawRequestAsync(string route, string body, Method method, SessionCookie cookie) =>
            DefaultRequester.SendRawAsync(route, body, method, cookie);
    }
}
