/*
 * Holds the blockchain connection settings read from JSON, with each main-chain value paired with
 * an IGA counterpart, and prints them as a readable multi-line summary.
 */
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Data for Current Blockchain Endpoint
    /// </summary>
    [System.Serializable]
    internal class BlockChainInfo
    {
        [JsonProperty("chainID")] public string ChainID;
        /// <summary>
        /// The IGA JSON keys differ in case and wording from the field names ("IGAsChainID" becomes
        /// IGAChainID), so only the attribute ties each field to its key.
        /// </summary>
        [JsonProperty("IGAsChainID")] public string IGAChainID;
        [JsonProperty("httpEndpoint")] public string HttpEndpoint;
        [JsonProperty("IGAsHttpEndpoint")] public string IGAHttpEndpoint;
        [JsonProperty("explorerURL")] public string BlockChainExplorerURL;
        [JsonProperty("tokenContract")] public string TokenContract;
        [JsonProperty("appContract")] public string AppContract;
        [JsonProperty("IGAsContract")] public string IGAContract;

        public override string ToString()
        {
            // Each value goes on its own dash-prefixed line under a header; a null field shows as
            // empty text after its label, because interpolation prints null as an empty string.
            return $"Current Block Chain Info:\n" +
                   $"- ChainID: {ChainID}\n" +
                   $"- IGA ChainID: {IGAChainID}\n" +
                   $"- Http Endpoint: {HttpEndpoint}\n" +
                   $"- IGA Http Endpoint: {IGAHttpEndpoint}\n" +
                   $"- Explorer URL: {BlockChainExplorerURL}\n" +
                   $"- Token Contract: {TokenContract}\n" +
                   $"- App Contract: {AppContract}\n" +
                   $"- IGA Contract: {IGAContract}";
        }
    }
}
