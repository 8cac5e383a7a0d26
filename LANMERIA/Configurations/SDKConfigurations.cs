using UnityEngine;

namespace LANMERIA.Configurations
{
    /// <summary>
    /// <para>This class holds all the SDK settings served by TALDEREN servers.</para>
    /// </summary>
    internal class SDKConfigurations {

        /// <summary>
        /// Fixed at construction, so every gateway value below follows the backend chosen when this
        /// object was created.
        /// </summary>
        private readonly TALDERENBackend _backend; 
        
        public SDKConfigurations(TALDERENBackend currBackend)
        {
            this._backend = currBackend;
        }

        /// <summary>
        /// Returns the respective Socket Gateway port associated with the backend
        /// </summary>
        internal string GatewayPort {
            // PRODUCTION and QA share port 8080. Every other backend value falls back to 8082.
            get {
                switch (_backend)
                {
                    case TALDERENBackend.PRODUCTION:
                    case TALDERENBackend.QA:
                        return "8080";
                }

                // Default
                return "8082";
            }
        }

        /// <summary>
        /// Returns the respective Socket Gateway URL associated with the backend
        /// </summary>
        internal string GatewayHost {
            // Every backend currently resolves to the same host.
            get {
                switch (_backend)
                {
                    case TALDERENBackend.PRODUCTION:
                        return "localhost";
                    case TALDERENBackend.QA:
                        return "localhost";
                }

                // Default
                return "localhost";
            }
        }

        /// <summary>
        /// Returns the scheme including "://", so callers concatenate it directly with the host.
        /// </summary>
        internal string GatewayProtocol {
            get {
                switch (_backend)
                {
                    case TALDERENBackend.PRODUCTION:
                        return "http://";
                    case TALDERENBackend.QA:
                        return "http://";
                }

                // Default
                return "https://";
            }
        }
        
    }

}
