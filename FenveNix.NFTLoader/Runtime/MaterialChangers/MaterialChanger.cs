/*
 * Base converter that turns a shader name into a target name through an overridable lookup table
 * with a fallback. It also copies a material's properties into a new dictionary, renaming any keys
 * registered through AddPropertyRename. Subclasses fill the table and the renames in their
 * constructors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenveNix.NFTLoader.Runtime.MaterialChangers
{
    public class MaterialChanger
    {
        public virtual Dictionary<string, string> GetConvertList()
        {
            return new Dictionary<string, string>();
        }

        public virtual string GetDefaultFallbackShader(string oldShaderName)
        {
            return string.Empty;
        }

        public virtual bool CanConvert(string shaderName)
        {
            return GetConvertList().ContainsKey(shaderName);
        }

        public virtual string GetConvertedShaderName(string oldShaderName)
        {
            // A table entry wins; otherwise the fallback is used, which in this base class is an
            // empty string.
            return CanConvert(oldShaderName) ? GetConvertList()[oldShaderName] : GetDefaultFallbackShader(oldShaderName);
        }

        /// <summary>
        /// Old-to-new property names filled by subclasses and shared by every call on the instance.
        /// </summary>
        private readonly Dictionary<string, string> _renames = new Dictionary<string, string>();
        public virtual IDictionary<string, object> ConvertMaterialProperties(string shaderName, IDictionary<string, object> properties, IList<string> enabledKeywords, out int renderQueue)
        {
            renderQueue = HDRenderQueue.ChangeType(HDRenderQueue.RenderQueueType.Opaque);
            // Works on a copy, so the caller's dictionary keeps its original keys.
            var retDict = new Dictionary<string,object>(properties);

            foreach (var rename in _renames)
            {
                if (retDict.ContainsKey(rename.Key))
                {
                    var value = retDict[rename.Key];
                    // The indexer overwrites the new name if it is already present, so input that
                    // holds both the old and the new key keeps the old key's value.
                    retDict[rename.Value] = value;
                    retDict.Remove(rename.Key);
                }
            }
            
            return retDict;
        }

        protected void AddPropertyRename(string oldProperty, string newProperty)
        {
            // Indexer assignment lets a later call replace the target of an existing old name
            // instead of throwing.
            _renames[oldProperty] = newProperty;
        }
    }
}
