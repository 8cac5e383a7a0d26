using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FenveNix.NFTCommon
{
    /// <summary>
    /// Live game object built from an Asset, with the loader and factory used to store and restore
    /// its external resources.
    /// </summary>
    public class AssetObject
    {
        /// <summary>
        /// Pairs of id and Unity object, filled by SetAddedObjects and searched by RetrieveById.
        /// </summary>
        private List<(int, Object)> _addedObjects;

        public GameObject CreatedGameObject { get; private set; }

        public Asset        Asset         { get; private set; }
        public INftLoader   LoaderContext  { get; private set; }
        public INftFactory  FactoryContext { get; private set; }
        
        public AssetObject(Asset asset, GameObject createdGameObject, INftLoader loader = null, INftFactory factory = null)
        {
            Asset               = asset;
            CreatedGameObject   = createdGameObject;
            LoaderContext       = loader;
            FactoryContext      = factory;
        }

        internal void SetAddedObjects(List<(int, Object)> addedObjects)
        {
            // Copies the list so later changes to the caller's list do not show here.
            _addedObjects = new List<(int, Object)>(addedObjects);
        }

        /// <summary>
        /// Store external resources, tying them to this particular object so they can be
        /// retrieved later, the object is added by reference, then stored upon saving.
        /// This method is usefull for storing a texture for a cube you just created,
        /// adding by reference will setup the necessary serialization for proper recreation of the object.
        /// 
        /// Classes are decoupled by Resolvers which dictates how each object can be stored or recreated,
        /// if no resolver is found the object will be ignored.
        /// </summary>
        /// <param name="externalObject">yours Unity3D object to add</param>
        /// <param name="customDataName">custom name for the identified object when retrieving it</param>
        public bool AddToData(Object externalObject, string customDataName = null)
        {
            if (externalObject == null)
            {
                Debug.LogWarning($"Can't add a null external object, skipping...");
                
                return false;
            }

            // An explicit name wins even when empty; only null falls back to the object's name.
            var externalObjectName = customDataName ?? externalObject.name;

            // FactoryContext must be set; the constructor default of null would throw here.
            var resolver = FactoryContext.GetDataExporter(externalObject.GetType());

            if (resolver != null)
            {
                var assetTypeName = externalObject.GetType().Name;

                // A name plus type pair is stored once; a repeat returns false without writing.
                var areadyProcessed = Asset.ExternalRefs.Any(x => x.Name == externalObjectName && x.AssetType == assetTypeName);

                if (!areadyProcessed)
                {
                    // Storage key joins name and type, e.g. "Wood" of Texture2D becomes
                    // "Wood-Texture2D".
                    if (FactoryContext.Store(Asset, resolver.ExportData(this, externalObject), externalObjectName + "-" + assetTypeName, out var id))
                    {
                        Asset.ExternalRefs.Add(new ItemStorage<string>()
                        {
                            Name      = externalObjectName,
                            AssetType = assetTypeName,
                            Value     = id
                        });

                        return true;
                    }
                }
            }
            else
            {
                Debug.LogWarning($"There's no external resolver for storing type {externalObject.GetType()}, ignoring...");
            }

            return false;
        }

        /// <summary>
        /// Return a Unity3D object that was previously added using <code>AddToData()</code>.
        /// If no object is found a null reference will be returned.
        /// </summary>
        /// <param name="externalAsset">the object's name given when added <code>AddToData(str i, str)</code></param>
        /// <typeparam name="T">Unity3D object to retrieve</typeparam>
        public async UniTask<T> RetrieveDataAsync<T>(string externalAsset, CancellationToken cancellationToken = default) where T : Object
        {
            // Matches on the exact type name of T, so a base type such as Texture finds nothing
            // stored as Texture2D.
            var externalRef = Asset.ExternalRefs.FirstOrDefault(x => x.Name == externalAsset && x.AssetType == typeof(T).Name);
            
            if (externalRef != null)
            {
                // LoaderContext must be set for this lookup.
                var resolver = LoaderContext.GetDataImporter(externalRef.AssetType);
                
                if (resolver != null)
                {
                    var obj = await resolver.ImportData(this, externalRef.Value, cancellationToken);
                    
                    // An importer that found no data gives null, which is returned as it is.
                    if (obj == null)
                    {
                        return null;
                    }

                    ((Object)obj).name = externalAsset.Replace($"-{externalRef.AssetType}", string.Empty);

                    try
                    {
                        return (T)obj;
                    }
                    catch (System.InvalidCastException e)
                    {
                        Debug.LogError("Wrong cast detected! From " + obj.GetType().Name + " to " + typeof(T).Name + $"!\n{e.Message}\n{e.StackTrace}");
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError("There was an error when casting From " + obj.GetType().Name + " to " + typeof(T).Name + $"!\n{e.Message}\n{e.StackTrace}");
                    }
                }
                else
                {
                    Debug.LogWarning($"There's no external resolver to retrieve type {typeof(T).Name}, ignoring...");
                }
            }
            else
            {
                Debug.LogWarning($"No external asset with name {externalAsset} of type {typeof(T).Name} found, ignoring...");
            }

            return null;
        }

        /// <summary>
        /// An unknown id yields default Item2, which is null; SetAddedObjects must have been called
        /// first.
        /// </summary>
        public T RetrieveById<T>(int id) where T : Object
        {
            return (T) _addedObjects.FirstOrDefault(x => x.Item1 == id).Item2;
        }
    }
}
