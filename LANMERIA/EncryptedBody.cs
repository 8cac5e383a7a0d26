using System;
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// A value wrapped as {"timestamp": value} before it is encrypted with the game key, as the
    /// other encrypted payloads are.
    /// </summary>
    [Serializable]
    internal class EncryptedBody<T>
    {
        [JsonProperty("timestamp")] public T Timestamp;

        internal EncryptedBody(T timestamp)
        {
            Timestamp = timestamp;
        }
    }
}
