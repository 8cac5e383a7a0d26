/*
 * Adapts Newtonsoft.Json to RestSharp's IRestSerializer, so request bodies and response contents
 * are converted with JsonConvert's default settings.
 */
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Serialization;

namespace LANMERIA.Serializers
{
    /// <summary>
    /// RestSharp serializer backed by Newtonsoft.Json; exceptions are not caught here, unlike
    /// TALDERENJson.
    /// </summary>
    public class NewtonsoftJsonSerializer : IRestSerializer
    {
        public DataFormat DataFormat { get; }

        /// <summary>
        /// Media types this serializer declares it handles; the last entry covers types whose names
        /// end in +json.
        /// </summary>
        public string[] SupportedContentTypes { get; } =
        {
            "application/json",
            "text/json",
            "text/x-json",
            "text/javascript",
            "*+json"
        };

        public string ContentType { get; set; } = "application/json";

        public string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Only the parameter's Value is written; its name and type are not part of the output.
        /// </summary>
        public string Serialize(Parameter bodyParameter)
        {
            return Serialize(bodyParameter.Value);
        }

        public T Deserialize<T>(IRestResponse response)
        {
            return JsonConvert.DeserializeObject<T>(response.Content);
        }
    }
}
