/*
 * Converts asset data to and from JSON with Newtonsoft.Json, using one lazily built settings
 * object shared by all callers. The first SerializeObject or DeserializeObject call builds those
 * settings, adding the built-in Unity type converters and then any CustomJsonConverters. Each
 * later call selects the lowercase or case-preserving contract resolver before running. Type names
 * written through TypeNameHandling.Auto are bound on read only when AssetSerializationBinder
 * accepts the resolved type.
 */
using System;
using System.Collections.Generic;
using FenveNix.NFTCommon.Serializers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace FenveNix.NFTCommon
{
    public static class AssetSerializer
    {
        /// <summary>
        /// Read only when the settings are first built, so converters assigned after the first
        /// serialize or deserialize call are never added.
        /// </summary>
        public static List<JsonConverter> CustomJsonConverters { get; set; }

        private static JsonSerializerSettings _jsonSerializerSettings;
        private static Formatting _jsonFormatting;
        /// <summary>
        /// Two instances are kept instead of toggling one, because DefaultContractResolver caches
        /// each type's contract per instance, and a toggled shared instance would keep names it had
        /// already cached.
        /// </summary>
        private static readonly LowercasePropertyNamesContractResolver LowercaseResolver = new LowercasePropertyNamesContractResolver { IsActive = true };
        private static readonly LowercasePropertyNamesContractResolver DefaultResolver = new LowercasePropertyNamesContractResolver { IsActive = false };

        /// <summary>
        /// One instance per flag is shared, and the settings switch between them on every call;
        /// concurrent calls with different flags can interfere.
        /// </summary>
        private class LowercasePropertyNamesContractResolver : DefaultContractResolver
        {
            public bool IsActive { get; set; }

            protected override string ResolvePropertyName(string propertyName)
            {
                // For example, ObjectTree becomes objecttree and ChildObject becomes childobject.
                return IsActive ? propertyName.ToLower() : propertyName;
            }
        }

        private class AssetSerializationBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Every $type name in the input is resolved here, and a resolved type outside the
                // allowed set stops deserialization with a JsonSerializationException.
                var type = base.BindToType(assemblyName, typeName);

                if (!IsAllowed(type))
                {
                    throw new JsonSerializationException($"Type '{typeName}' is not permitted in asset data.");
                }

                return type;
            }

            /// <summary>
            /// Vector3[] passes through its element type, a UnityEngine value type. List&lt;int&gt;
            /// passes because its definition is in System.Collections.Generic and int is primitive.
            /// Dictionary&lt;string, object&gt; fails because object matches none of the rules, and
            /// a null type fails as well.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type == null)
                {
                    return false;
                }

                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }

                if (type.IsGenericType)
                {
                    var definition = type.GetGenericTypeDefinition();

                    // Nullable<int> is accepted, but a generic definition from any other namespace
                    // outside this library is rejected before its type arguments are checked.
                    if (definition != typeof(Nullable<>) && definition.Namespace != "System.Collections.Generic" && !IsLibraryType(definition))
                    {
                        return false;
                    }

                    foreach (var argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                        {
                            return false;
                        }
                    }

                    return true;
                }

                return type.IsPrimitive
                       || type.IsEnum
                       || type == typeof(string)
                       || type == typeof(decimal)
                       || IsLibraryType(type)
                       || typeof(Data.ComponentData).IsAssignableFrom(type)
                       || (type.IsValueType && type.Namespace == "UnityEngine");
            }

            private static bool IsLibraryType(Type type)
            {
                var libraryNamespace = typeof(AssetSerializer).Namespace;

                // Matches this class's namespace and any nested namespace; the added dot keeps a
                // sibling namespace that merely starts with the same text from matching.
                return type.Namespace != null
                       && (type.Namespace == libraryNamespace || type.Namespace.StartsWith(libraryNamespace + "."));
            }
        }

        private static void Initialize()
        {
            // Null properties and default values such as 0 and false are left out of the output.
            _jsonSerializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Ignore,
                Converters = new List<JsonConverter>()
                {
                    new Vector2Serializer(),
                    new Vector3Serializer(),
                    new Vector4Serializer(),
                    new QuaternionSerializer(),
                    new Matrix4x4Serializer(),
                    new ColorSerializer(),
                    new MaterialSerializer()
                },
                ContractResolver = LowercaseResolver,
                TypeNameHandling = TypeNameHandling.Auto,
                SerializationBinder = new AssetSerializationBinder()
            };

            if (CustomJsonConverters != null)
            {
                foreach (var converter in CustomJsonConverters)
                {
                    _jsonSerializerSettings.Converters.Add(converter);
                }
            }
            
            _jsonFormatting = Formatting.None;
        }

        private static void CheckForInit()
        {
            if (_jsonSerializerSettings == null)
            {
                Initialize();
            }
        }
        
        public static string SerializeObject(object value, bool useLowercaseResolver = true)
        {
            CheckForInit();

            // The chosen resolver stays set until the next call changes it.
            if (_jsonSerializerSettings is {ContractResolver: LowercasePropertyNamesContractResolver })
            {
                _jsonSerializerSettings.ContractResolver = useLowercaseResolver ? LowercaseResolver : DefaultResolver;
            }

            return JsonConvert.SerializeObject(value, _jsonFormatting, _jsonSerializerSettings);
        }

        public static T DeserializeObject<T>(string jsonData, bool useLowercaseResolver = true)
        {
            CheckForInit();

            // Plain text replacement over the whole input, so the listed names are rewritten to
            // this library's namespaces wherever they appear, in values as well as in $type names.
            jsonData = jsonData
                       .Replace("com.fenvenix.nftpoc", "FenveNix.NFTCommon")
                       .Replace("TALDEREN.NFT", "FenveNix.NFTCommon")
                       .Replace("FenveNix.NFTCommon.Puppets.PistolPuppetData", "FenveNix.NFTCommon.Data.PistolPuppetData")
                       .Replace("FenveNix.NFTCommon.AssetData", "FenveNix.NFTCommon.Data")
                ;
            
            if (_jsonSerializerSettings is {ContractResolver: LowercasePropertyNamesContractResolver })
            {
                _jsonSerializerSettings.ContractResolver = useLowercaseResolver ? LowercaseResolver : DefaultResolver;
            }

            return JsonConvert.DeserializeObject<T>(jsonData, _jsonSerializerSettings);
        }
    }
}
