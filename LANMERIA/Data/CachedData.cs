using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LANMERIA.Data

{
    /// <summary>
    /// This class represents our local storage containing stale information about Imported Assets
    /// This information is stale and might not be 100% accurate with the info of the IGA in server.
    /// This any modification does not affect the IGA in the server or even the actual state of the IGA.
    /// DO NOT USE THIS TO DETERMINE ANY IMPORTANT ACTION or INFO (like owner,properties)
    /// </summary>
    [System.Serializable]
    public class CachedData
    {
        /// <summary>
        /// The time unit of LastUpdated is set by whatever code writes it.
        /// </summary>
        public long LastUpdated;
        /// <summary>
        /// Initialized inline, so the list is never null after construction unless it is assigned
        /// null.
        /// </summary>
        public List<ImportedAssets> ImportedAssetsCaches = new List<ImportedAssets>();
    }
}
