/*
 * Models a recursive tree of numbered, named objects, each with child trees and component
 * descriptions that pair a type name with its data.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace FenveNix.NFTCommon
{
    public class ObjectTree
    {
        public int ObjectId { get; set; }
        public string ObjectName { get; set; }
        
        public List<ObjectTree> ChildObject { get; set; }

        public List<ComponentDescription> Components { get; set; }
    }

    public class ComponentDescription
    {
        /// <summary>
        /// False is left out of the JSON and read back as false.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool ForceInclude { get; set; }
        
        public string ComponentType { get; set; }
        public Data.ComponentData ComponentData { get; set; }
    }
}
