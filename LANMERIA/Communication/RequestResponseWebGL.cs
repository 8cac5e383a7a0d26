using UnityEngine.Networking;

namespace LANMERIA.Communication
{
    /// <summary>
    /// Response of a browser request: the body as text and Unity's result category as status.
    /// </summary>
    internal class RequestResponseWebGL
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public string Data { get; set; }
        public UnityWebRequest.Result StatusCode { get; set; }
    }
}
