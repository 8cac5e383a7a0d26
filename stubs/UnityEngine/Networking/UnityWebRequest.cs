// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest, its async operation, download and upload handlers; the Unity
// engine is not available here): requests go out over HttpClient (file:// URLs read the file), and the result, status code,
// error and body are filled in as Unity does. Awaiting the operation gives the request back (as UniTask's awaiter does).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> responseHeaders;
        private UnityWebRequestAsyncOperation operation;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public bool isDone => result != Result.InProgress;
        /// <summary>Seconds; 0 waits as long as the transport does.</summary>
        public int timeout { get; set; }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, "DELETE");

        public static UnityWebRequest Put(string uri, string bodyData) =>
            Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));

        public static UnityWebRequest Put(string uri, byte[] bodyData) =>
            new UnityWebRequest(uri, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);

        /// <summary>
        /// Any name and value is stored here as given, and a later call overwrites an earlier one.
        /// Unity's version throws for a null or empty name and for headers the system sets itself.
        /// </summary>
        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;
        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out string v) ? v : null;

        public string GetResponseHeader(string name) =>
            responseHeaders != null && responseHeaders.TryGetValue(name, out string v) ? v : null;

        public Dictionary<string, string> GetResponseHeaders() => responseHeaders;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again.");
            operation = new UnityWebRequestAsyncOperation(this);
            SynchronizationContext main = Engine.MainThread;
            Task.Run(SendAsync).ContinueWith(_ =>
            {
                // As in Unity, the request completes on the main thread when a player loop runs.
                if (main != null && !Engine.IsMainThread) main.Post(__ => operation.Finish(), null);
                else operation.Finish();
            });
            return operation;
        }

        private async Task SendAsync()
        {
            try
            {
                if (url == null) throw new InvalidOperationException("URL is null");
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    if (File.Exists(uri.LocalPath)) Received(200, File.ReadAllBytes(uri.LocalPath), null);
                    else Failed(Result.ConnectionError, "Cannot connect to destination host");
                    return;
                }

                var request = new HttpRequestMessage(new HttpMethod(method ?? "GET"), uri);
                if (uploadHandler != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType ?? "application/octet-stream");
                }
                foreach (KeyValuePair<string, string> header in requestHeaders)
                {
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null) request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                    }
                    else if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                        request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }

                using var cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
                using HttpResponseMessage response = await client.SendAsync(request, cts.Token);
                responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var h in response.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                foreach (var h in response.Content.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                byte[] body = await response.Content.ReadAsByteArrayAsync();
                int code = (int)response.StatusCode;
                Received(code, body, code >= 400 ? $"HTTP/1.1 {code} {response.ReasonPhrase}" : null);
            }
            catch (OperationCanceledException)
            {
                Failed(Result.ConnectionError, "Request timeout");
            }
            catch (Exception e)
            {
                Failed(Result.ConnectionError, e.InnerException?.Message ?? e.Message);
            }
        }

        private void Received(long code, byte[] body, string httpError)
        {
            responseCode = code;
            downloadHandler?.Receive(body);
            if (httpError != null) { error = httpError; result = Result.ProtocolError; }
            else result = Result.Success;
        }

        private void Failed(Result failure, string message)
        {
            responseCode = 0;
            error = message;
            result = failure;
        }

        /// <summary>
        /// Here Abort only marks the request as failed, and the send already under way keeps
        /// running. When that send ends, it sets the result again and finishes the operation. In
        /// Unity, Abort halts the transfer.
        /// </summary>
        public void Abort()
        {
            if (!isDone) Failed(Result.ConnectionError, "Request aborted");
        }

        public void Dispose()
        {
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly TaskCompletionSource<UnityWebRequest> finished =
            new TaskCompletionSource<UnityWebRequest>(TaskCreationOptions.RunContinuationsAsynchronously);

        public UnityWebRequest webRequest { get; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

        internal void Finish()
        {
            Complete();
            finished.TrySetResult(webRequest);
        }

        public TaskAwaiter<UnityWebRequest> GetAwaiter() => finished.Task.GetAwaiter();
    }

    public partial class DownloadHandler : IDisposable
    {
        protected byte[] bytes;

        public byte[] data => bytes;
        /// <summary>
        /// The body is always decoded as UTF-8, and the value is null until a body arrives. Unity's
        /// DownloadHandler takes the encoding from the charset in the response's Content-Type.
        /// </summary>
        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
        public bool isDone { get; private set; }
        public string error { get; protected set; }

        internal void Receive(byte[] received)
        {
            bytes = received;
            ReceiveContent(received);
            isDone = true;
        }

        /// <summary>Turns the received bytes into the handler's content (a texture, a clip...).</summary>
        protected virtual void ReceiveContent(byte[] received) { }

        public virtual void Dispose() { }
    }

    public partial class DownloadHandlerBuffer : DownloadHandler
    {
        /// <summary>
        /// A request with no download handler gives null here. Unity's version throws when the
        /// request has no DownloadHandlerBuffer.
        /// </summary>
        public static string GetContent(UnityWebRequest www) => www.downloadHandler?.text;
    }

    public partial class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public partial class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}
