using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Generic response of a request
    /// </summary>
    internal class RequestResponse<T>
    {
        #region Public Fields

        /// <summary>
        /// Flag to determine if the request was a success or not
        /// </summary>
        [JsonProperty("success")]
        public bool Success { get; set; }
        
        /// <summary>
        /// Simple String explaining the cause of this error
        /// </summary>
        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Data sent from the endpoint that's called
        /// </summary>
        [JsonProperty("data")]
        public T Data { get; set; }

        /// <summary>
        /// Cookies returned by the request
        /// </summary>
        [JsonIgnore]
        public IDictionary<string, string> Cookies = new Dictionary<string, string>();

        /// <summary>
        ///  Indicates the HTTP Status Code Returned by the Request
        /// </summary>
        [JsonIgnore]
        public int StatusCode {get; set;}

        #endregion
        
        #region Public Methods
        
        /// <summary>
        /// Cookies and StatusCode are [JsonIgnore], so a freshly deserialized instance has
        /// StatusCode 0 and an empty Cookies map until they are set separately. Data prints through
        /// its own ToString, so a type without an override shows only its type name.
        /// </summary>
        public override string ToString()
        {
            return
                $"Request Response: Success: {Success} || Error Message: {ErrorMessage} || HTTP Status Code: {StatusCode} || Data: {Data}";
        }

        #endregion
    }
}
