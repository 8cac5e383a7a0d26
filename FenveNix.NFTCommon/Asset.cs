/*
 * Describes one asset. Its type, name, object tree and external references are written to JSON,
 * while TemplateId, Id, ImageFileCid and the in-memory Database are excluded by JsonIgnore.
 */
using System.Collections.Generic;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace FenveNix.NFTCommon
{
    public class Asset
    {
        [JsonIgnore] public int TemplateId { get; set; }

        [JsonIgnore] public string Id { get; set; }

        [JsonIgnore] public string ImageFileCid { get; set; }


        public string Type { get; set; }
        public string Name { get; set; }

        public ObjectTree ObjectTree { get; set; }

        /// <summary>
        /// Get-only, so when reading JSON, Newtonsoft adds items to this existing list instead of
        /// replacing it.
        /// </summary>
        public List<ItemStorage<string>> ExternalRefs { get; } = new ();

        internal Dictionary<string, object> CustomData { get; set; }

        [JsonIgnore]
        internal Dictionary<string, byte[]> Database { get; } = new();
    }
}
