using FenveNix.NFTCommon;
using FenveNix.NFTCommon.DTOs;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Interfaces;
using FenveNix.NFTCommon.TemplateResolvers;
using FenveNix.NFTCommon.Utils;
using FenveNix.NFTLoader.Importers;
using FenveNix.NFTLoader.Retrievers;
using FenveNix.NFTLoader.Runtime;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace FenveNix.NFTLoader
{
    /// <summary>
    /// This NFT Loader class handles all NFTs, it can create NFTs, retrieve NFT data from IPFS, from the Database,
    /// Handles the caching of all NFTs, and is a core class for every project that will use the NFTLoader
    /// </summary>
    public class NftLoader : INftLoader
    {
        /// <summary>
        /// All the Custom and Default Component Importers
        /// </summary>
        private List<ComponentImporter> _componentImporters;
        
        /// <summary>
        /// All the Custom and Default Data Importers
        /// </summary>
        private List<DataImporter> _dataImporters;
        
        /// <summary>
        /// Asset database, where all loaded assets from IPFS will be stored, if needed, they can be loaded from
        /// this local Database, in order to avoid re-fetching the same data
        /// </summary>
        private IAssetDatabaseHandler _assetDatabaseContext;
        /// <summary>
        /// Context where the AssetRetriever will be passed
        /// </summary>
        private IAssetRetriever _assetRetrieverContext;
        /// <summary>
        /// This is the core where the NFTLoader saves all the Objects created, if needed, it's gonna retrieve it from this Cache
        /// </summary>
        private ICacheable _cacheContext;
        /// <summary>
        /// The Core Template Resolver, retrieves the Templates
        /// </summary>
        private ITemplateResolver _templateResolver;
        /// <summary>
        /// The objects added while creating the current asset, paired with their instance ids
        /// </summary>
        private List<(int, Object)> _tempAddedObjects;

        /// <summary>
        /// Instance of the NFTLoader Class
        /// </summary>
        public NftLoader() { }
        
        /// <summary>
        /// The Core function to get a Template
        /// </summary>
        /// <param name="templateId">Template to look for</param>
        /// <returns>The Template</returns>
        public async UniTask<Template> GetTemplateAsync(int templateId, System.Threading.CancellationToken cancellationToken = default)
        {
            // A template without immutable data or a file CID is treated as missing, so callers
            // never receive a template they cannot resolve to a file.
            var template = await _templateResolver.GetTemplateAsync(templateId, cancellationToken);

            if (template == null)
            {
                Debug.LogError($"No template with id '{templateId}' found!");
                return null;
            }

            if (template.ImmutableData == null || string.IsNullOrEmpty(template.ImmutableData.FileCID))
            {
                Debug.Log($"Template with id '{templateId}' has invalid immutable " +
                          "data or no file CID is found!");
                return null;
            }
            return template;
        }
        
        /// <summary>
        /// Get Asset Storage from the Database or Directly Asset Retriever
        /// </summary>
        /// <param name="id">The ID for the Asset: Asset is will be the CID</param>
        /// <returns>The AssetStorage Object Filled</returns>
        public async UniTask<AssetStorage> GetAssetStorageByIdAsync(string id, System.Threading.CancellationToken cancellationToken = default)
        {
            var assetStorage = await _assetRetrieverContext.RetrieveAssetAsync(id, cancellationToken);
            return assetStorage;
        }
        
        /// <summary>
        /// Get Asset Object from Cache, Database, or Directly Retriever
        /// </summary>
        /// <param name="id">The Asset ID</param>
        /// <param name="template">The Template for the Asset</param>
        /// <returns>The Objet for the Asset</returns>
        public async UniTask<Asset> GetAssetByIdAsync(string id, Template template = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Always asks the retriever; the database or gateway fallback order is decided by the
            // retriever context.
            var assetStorage = await GetAssetStorageByIdAsync(id, cancellationToken);
            if (assetStorage == null)
            {
                Debug.LogError($"There was a problem while trying to get the asset storage for the id '{id}'");
                return null;
            }
            
            var asset = await LoadAssetStorageAsync(id, assetStorage, cancellationToken);
            
            if (asset == null)
            {
                Debug.LogError($"There was a problem when trying to get the asset from the asset storage with id '{id}'");
                return null;
            }
            
            // Add Template Info if available
            if (template != null)
            {
                asset.TemplateId = template.TemplateId;
                asset.Id = template.ImmutableData.FileCID;
                asset.ImageFileCid = template.ImmutableData.ImageCID;
            }
            else
            {
                asset.Id = id;
            }
            return asset;
        }

        /// <summary>
        /// Get the Texture2D for the image with the given CID
        /// </summary>
        /// <param name="id">ImageCID or ImageCID</param>
        public async UniTask<Texture2D> GetImageByIdAsync(string id, System.Threading.CancellationToken cancellationToken = default)
        {
            if (_assetRetrieverContext == null)
            {
                Debug.LogError($"There was no Asset Retriever Defined, please check if you called the setup up on the NFTLoader correctly!  '{id}'");
                return Texture2D.blackTexture;
            }
            
            // A missing retriever or image gives the shared black texture, never null. Callers
            // must not modify or destroy that texture.
            var texture2D = await _assetRetrieverContext.RetrieveAssetImage(id, cancellationToken);
                
            if (!texture2D)
            {
                Debug.LogError($"There was an issue when trying to retrieve a image with ID '{id}'");
                return Texture2D.blackTexture;
            }
            
            return texture2D;
        }

        /// <summary>
        /// Given component data, apply it to the component itself. The component data holds the necessary values to set, it could be a list of RGB color, animator speed and so on. This architecture
        /// allows for the library to support more engines, where they might have different component types
        /// </summary>
        /// <param name="assetObject">The AssetObject created on this runtime, it is agnostic to engine/platform</param>
        /// <param name="componentType">The type of the component</param>
        /// <param name="component">The component on the GameObject which would be created</param>
        /// <param name="data">The actual data for the component</param>
        public async UniTask ApplyDataToComponentAsync(AssetObject assetObject, System.Type componentType, Component component, ComponentData data, System.Threading.CancellationToken cancellationToken = default)
        {
            // The first importer whose type is assignable from the component wins, so list order
            // decides between a base-type and a subtype importer. Default importers come first.
            var componentImporter = _componentImporters.FirstOrDefault(x => x.CanConvert(componentType));
            
            if (componentImporter != null)
            {
                // Importer failures are logged and swallowed so one bad component does not stop
                // the rest of the asset from loading.
                try
                {
                    await componentImporter.ImportComponent(data, component, assetObject, cancellationToken);
                }
                catch (System.Exception e)
                {
                    Debug.LogError($"There was an issue when applying data from a processor! Processor Type: {componentImporter.ResolveType().Name}\n{e.Message}");
                    Debug.LogError(e.StackTrace);
                }
            }
            else
            {
                Debug.LogWarning($"There's no processor for the component type {componentType.Name}");
            }
        }

        /// <summary>
        /// Given a type in string, try to get its Data Importer and return
        /// </summary>
        /// <param name="typeName">The name of the type you're looking for</param>
        /// <returns>The Data Importer found</returns>
        public IDataImport GetDataImporter(string typeName)
        {
            // Exact, case-sensitive match on TypeName; the first match in list order wins,
            // otherwise null.
            return _dataImporters.FirstOrDefault(y => y.TypeName().Equals(typeName));
        }

        /// <summary>
        /// Give a type name it resolves its actual type (in engine) if a Component Processor is found
        /// </summary>
        /// <param name="typeString">The type to find</param>
        /// <returns>The Type found</returns>
        public System.Type ResolveType(string typeString)
        {
            // Matches on TypeName only and returns null when nothing matches, so callers can fall
            // back to another resolver.
            var componentImporter = _componentImporters.FirstOrDefault(x =>
            {
                if (x.TypeName() == typeString)
                    return true;
                return false;
            });

            return componentImporter?.ResolveType();
        }

        /// <summary>
        /// Given an Asset, creates a GameObject with all of the data from it. The object is already created in the scene instanced, and is ready for runtime in your application.
        /// </summary>
        /// <param name="asset">The Asset information</param>
        /// <returns>The AssetObject created by the NFTLoader, it is agnostic, holds the reference for the object created in the scene</returns>
        public async UniTask<AssetObject> CreateAssetObject(Asset asset, System.Threading.CancellationToken cancellationToken = default)
        {
            AssetObject createdAssetObject = null;

            // We'll try to find the object in the cache:
            if (!string.IsNullOrEmpty(asset.Id) && _cacheContext.Contains(asset.Id))
            {
                var cachedObject = (GameObject) _cacheContext.Get(asset.Id);
                if (!cachedObject)
                {
                    Debug.LogError($"There was an issue retrieving the cached object for the asset with id '{asset.Id}'!");
                }
                else
                {
                    // A cached object's components are not re-imported; its added objects are
                    // found again along the object tree.
                    createdAssetObject = new AssetObject(asset, cachedObject, this, null);
                    var cachedAddedObjects = new List<(int, Object)>();
                    CollectAddedObjects(asset.ObjectTree, cachedObject, cachedAddedObjects);
                    createdAssetObject.SetAddedObjects(cachedAddedObjects);
                }
            }

            if (createdAssetObject == null)
            {
                var componentsToProcess = new List<ComponentToProcess>();
                // Shared per-call state: two overlapping CreateAssetObject calls on one loader
                // would write into the same list.
                _tempAddedObjects = new List<(int, Object)>();
                var assetObject = CreateAssetGameObject(componentsToProcess, asset.ObjectTree);
                createdAssetObject = new AssetObject(asset, assetObject, this, null);
                // Clear runs right after the list is handed over, so SetAddedObjects must copy it,
                // or the AssetObject ends up with an empty list.
                createdAssetObject.SetAddedObjects(_tempAddedObjects);
                _tempAddedObjects.Clear();
                // Force-included components are attached but never get their data imported here.
                foreach (var component in componentsToProcess.Where(componentToProcess => !componentToProcess.ForceInclude))
                {
                    if (component.ComponentData == null)
                    {
                        Debug.LogWarning($"No data found for the component of type '{component.Type.Name}'", component.Component);
                        continue;
                    }
                    
                    await ApplyDataToComponentAsync(createdAssetObject, component.Type, component.Component, component.ComponentData, cancellationToken);
                }
                
                // Call all scripts that need to know when everything is done.
                var componentsThatWantToKnowLoadIsDone = componentsToProcess
                    .Where(x => x.Component is IOnAssetLoad)
                    .Select(x => x.Component as IOnAssetLoad)
                    .ToList();

                if (componentsThatWantToKnowLoadIsDone.Any())
                {
                    foreach (var componentThatWantsToKnowLoadIsDone in componentsThatWantToKnowLoadIsDone)
                    {
                        await componentThatWantsToKnowLoadIsDone.OnAssetLoad(createdAssetObject);
                    }
                }
                // The finished object is cached under asset.Id; an empty Id is still passed to
                // Put.
                _cacheContext.Put(asset.Id, createdAssetObject.CreatedGameObject);
            }
            return createdAssetObject;
        }
        
        /// <summary>
        /// Sets up the default Asset Retriever, the Asset Retriever is the core of the
        /// NFTLoader since it retrieves the data back from other sources.
        /// </summary>
        public async UniTask AddDefaultAssetRetrieverAsync()
        {
            var assetRetriever = await setupDefaultRetriever();
            _assetRetrieverContext = assetRetriever;
        }
        
        /// <summary>
        /// Allows for the user of the library to add a custom Asset Retriever, the Asset Retriever is the core of the
        /// NFTLoader since it retrieves the data back from other sources.
        /// </summary>
        /// <param name="customRetriever">The Custom Asset Retriever</param>
        public void AddAssetRetriever(IAssetRetriever customRetriever)
        {
            if (customRetriever == null)
            {
                Debug.LogWarning("Not adding customAssetRetriever, check this!");
                return;
            }

            _assetRetrieverContext = customRetriever;
        }

        /// <summary>
        /// Allows the user to add a custom Data Importer, giving freedom to the application to include other engines and formats
        /// </summary>
        /// <param name="customDataImporters">The Data Importer to add</param>
        public void AddCustomDataImporters(List<DataImporter> customDataImporters)
        {
            // Rebuilds the list from the defaults on each call, so custom importers from an
            // earlier call are dropped. Defaults are built with the database context as it is now,
            // so set the database first.
            _dataImporters = new List<DataImporter>(new DefaultDataImporters(_assetDatabaseContext).Importers);
            if (customDataImporters == null || customDataImporters.Count <= 0)
            {
                Debug.LogWarning("Not adding custom data importers, null or empty list");
                return;
            }
            
            _dataImporters.AddRange(customDataImporters);
        }
        
        /// <summary>
        /// Allows the user to add a custom Component Importer, giving freedom to the application to include other engines and formats
        /// </summary>
        /// <param name="customComponentImporters">The Component Importer to add</param>
        public void AddCustomComponentImporters(List<ComponentImporter> customComponentImporters)
        {
            // Resets to the defaults every time; calling this is also what creates the list that
            // ApplyDataToComponentAsync and ResolveType read.
            _componentImporters = new List<ComponentImporter>(new DefaultImporter().Importers);
            if (customComponentImporters == null || customComponentImporters.Count <= 0)
            {
                Debug.LogWarning("Not adding Custom Component Importers, null or empty list");
                return;
            }
            
            _componentImporters.AddRange(customComponentImporters);
        }
        
        /// <summary>
        /// The user of the library can add a custom cache handler, defining how the NFTLoader will interact with caching of the objects, by default the NFTLoader created objects,
        /// instancing them does not influence the memory, the NFTLoader creates one main object which holds the prefab of the created NFT, and it's instances on runtime will
        /// point back to this object. The AssetCache is the default thread safe caching system used by the library.
        /// </summary>
        /// <param name="cacheContext">The Custom Cache</param>
        public void AddCacheContext(ICacheable cacheContext)
        {
            if (cacheContext == null)
            {
                Debug.LogWarning("Cache Context is null, Adding a default one");
                _cacheContext = new AssetCache();
                return;
            }

            _cacheContext = cacheContext;
        }
        
        /// <summary>
        /// The user of the library can add a custom Database handler, it handles how the NFTLoader will cache the Assets, by default the NFTLoader stores all data retrieved from the IPFS service
        /// The database stores the asset JSON and all other associated files, images, or other resources such as audio. In case we call the Asset Retriever and there is already data in the Database
        /// it will retrieve this Data first, reducing the requests to the IPFS service.
        /// </summary>
        /// <param name="assetDatabaseContext">The Custom Database Handler</param>
        public void AddDatabaseContext(IAssetDatabaseHandler assetDatabaseContext)
        {
            // Null falls back to the default local storage.
            _assetDatabaseContext = assetDatabaseContext ?? new AssetLocalStorage();
        }

        /// <summary>
        /// The user of this library can create and pass a custom template resolver. The template resolver defines how the NFTLoader should find the Template for a given CID.
        /// There is a default TemplateResolver more information at the ITemplateResolver class.
        /// </summary>
        /// <param name="templateResolver">The Custom Template Resolver</param>
        public void AddTemplateResolver(ITemplateResolver templateResolver)
        {
            // Null gives a resolver that tries the cached templates first and then the client.
            _templateResolver = templateResolver ?? new FallbackTemplateResolver(new List<ITemplateResolver>
            {
                new CachedTemplateResolver(),
                new ClientTemplateResolver()
            });
        }

        #region Private Methods
        
        async UniTask<AssetObject> INftLoader.CreateAssetObject(Asset asset, System.Threading.CancellationToken cancellationToken)
        {
            var assetObject = await CreateAssetObject(asset, cancellationToken);
            return assetObject;
        }
        
        /// <summary>
        /// Load the Asset Storage object returned from the Asset Retriever or from the Database Context
        /// As it happens, in case the Database Context is still empty, it will move all the files stored there
        /// </summary>
        /// <param name="fileCid">The File CID, used to retrieve the File Associated with the Asset itself</param>
        /// <param name="assetStorage">The AssetStorage retrieved from the Asset Retriever or from the Database</param>
        /// <returns>the Asset data mapped for the Asset JSON</returns>
        private async UniTask<Asset> LoadAssetStorageAsync(string fileCid, AssetStorage assetStorage, System.Threading.CancellationToken cancellationToken = default)
        {
            // A non-empty Database field holds every file of the asset, packed into the base64
            // text. It is unpacked once into the local database, then cleared so the saved copy
            // does not carry the files again.
            if (!string.IsNullOrEmpty(assetStorage.Database))
            {
                // Decompressing and storing run off the main thread; the switch back happens
                // before the asset is returned, because later steps create Unity objects.
                await Cysharp.Threading.Tasks.UniTask.SwitchToThreadPool();
                var groupedFiles = JsonConvert.DeserializeObject<Dictionary<string, byte[]>>(CompressionUtils
                    .UnzipString(
                        System.Convert.FromBase64String(assetStorage.Database)));

                foreach (var keyValuePair in groupedFiles)
                {
                    // Entry names become file paths under the asset folder, so absolute names and
                    // ".." segments are rejected.
                    if (!IsRelativeEntryName(keyValuePair.Key))
                    {
                        Debug.LogWarning($"Skipping file '{keyValuePair.Key}' of asset '{fileCid}', its name is not a relative path inside the asset folder");
                        continue;
                    }
                    await _assetDatabaseContext.StoreAsync(fileCid, keyValuePair.Key, keyValuePair.Value, cancellationToken);
                }
                
                assetStorage.Database = string.Empty;
                // Stored as "<cid>.txt" with the Database field emptied, so a later local load
                // skips unpacking.
                await _assetDatabaseContext.StoreAsync(fileCid, fileCid + ".txt",
                    Encoding.UTF8.GetBytes(AssetSerializer.SerializeObject(assetStorage, false)), cancellationToken);
                
                await Cysharp.Threading.Tasks.UniTask.SwitchToMainThread();
            }
            var asset = AssetSerializer.DeserializeObject<Asset>(assetStorage.Data, true);
            asset.Type = assetStorage.AssetType;
            asset.Name = assetStorage.Name;
            asset.CustomData = assetStorage.CustomData;
            return asset;
        }
        
        /// <summary>
        /// Checks that a file name from an asset bundle is a relative path that does not leave its folder
        /// </summary>
        /// <param name="name">The file name of the bundle entry</param>
        /// <returns>True if the name is relative and contains no parent directory segments</returns>
        private static bool IsRelativeEntryName(string name)
        {
            // For example, "tex/a.png" is accepted; "../a.png", "/a.png" and "" are rejected. Both
            // slash kinds are split on.
            if (string.IsNullOrEmpty(name) || System.IO.Path.IsPathRooted(name))
            {
                return false;
            }

            return !name.Split('/', '\\').Any(segment => segment == "..");
        }
        
        /// <summary>
        /// Creates the Asset Game Object from the Asset Information
        /// </summary>
        /// <param name="componentsToProcess">The Components to Process, it will store all the components which are present from the asset, and it must be processed
        /// in order for the object to appear properly</param>
        /// <param name="objectTree">The tree of data present in the asset JSON</param>
        /// <param name="previousParent">The parent of the prefab, it has to be populated due to it being recursive.</param>
        /// <returns>The GameObject root of this asset</returns>
        private GameObject CreateAssetGameObject(List<ComponentToProcess> componentsToProcess, ObjectTree objectTree, GameObject previousParent = null)
        {
            // At the root a new object is made. For children the caller has already created and
            // parented the object, so it is reused.
            var gameObject = previousParent ? previousParent : new GameObject(objectTree.ObjectName);
            _tempAddedObjects.Add((objectTree.ObjectId, gameObject));
            foreach (var componentDescription in objectTree.Components)
            {
                var data = componentDescription.ComponentData;

                // Let's resolve the type for this component:
                var type = componentDescription.ForceInclude
                    ? System.Type.GetType($"{componentDescription.ComponentType}, FenveNix.NFTCommon")
                    : ResolveType(componentDescription.ComponentType);
                if (type == null)
                {
                    type = TypeResolver.ResolveType(componentDescription.ComponentType);
                }

                if (type != null)
                {
                    // An existing component is reused so that types Unity adds automatically, such
                    // as Transform, are not added twice.
                    if (!gameObject.TryGetComponent(type, out var exactComponent))
                    {
                        exactComponent = gameObject.AddComponent(type);    
                    }
                    
                    if (exactComponent)
                    {
                        // -1 marks a component that has no data and so no instance id.
                        _tempAddedObjects.Add((componentDescription.ComponentData != null ? componentDescription.ComponentData.InstanceId : -1, exactComponent));
                        componentsToProcess.Add(new ComponentToProcess()
                        {
                            ForceInclude = componentDescription.ForceInclude,
                            Component = exactComponent,
                            ComponentData = componentDescription.ComponentData,
                            Type = type
                        });
                    }
                    else
                    {
                        Debug.LogWarning($"There was an issue adding component of type '{type.Name}'");
                    }
                }
                else
                {
                    Debug.LogWarning($"Couldn't find the type '{componentDescription.ComponentType}' for the asset!", gameObject);
                }
            }

            foreach (var child in objectTree.ChildObject)
            {
                var childGameObject = new GameObject(child.ObjectName)
                {
                    transform =
                    {
                        parent = gameObject.transform
                    }
                };

                // Depth-first recursion: components are collected parent first, then each child
                // subtree in order, which sets the later import order.
                CreateAssetGameObject(componentsToProcess, child, childGameObject);
            }

            return gameObject;
        }

        /// <summary>
        /// Pairs the ids in the object tree with the objects of a tree that was built from it, as
        /// CreateAssetGameObject pairs them while building.
        /// </summary>
        /// <param name="objectTree">The tree of data present in the asset JSON</param>
        /// <param name="gameObject">The object built for this node of the tree</param>
        /// <param name="addedObjects">The list the pairs are added to</param>
        private void CollectAddedObjects(ObjectTree objectTree, GameObject gameObject, List<(int, Object)> addedObjects)
        {
            addedObjects.Add((objectTree.ObjectId, gameObject));
            foreach (var componentDescription in objectTree.Components.Where(x => x.ComponentData != null))
            {
                var type = ResolveType(componentDescription.ComponentType) ?? TypeResolver.ResolveType(componentDescription.ComponentType);
                if (type != null && gameObject.TryGetComponent(type, out var component))
                {
                    addedObjects.Add((componentDescription.ComponentData.InstanceId, component));
                }
            }

            for (var i = 0; i < objectTree.ChildObject.Count; i++)
            {
                CollectAddedObjects(objectTree.ChildObject[i], gameObject.transform.GetChild(i).gameObject, addedObjects);
            }
        }

        /// <summary>
        /// Setups the Default IAssetRetriever, if no custom Asset Retriever is defined, it will setup the default one
        /// resulting in a FallbackAssetRetriever, first with the Database and after finally to the IPFS one.
        /// </summary>
        private async UniTask<IAssetRetriever> setupDefaultRetriever()
        {
            // The local database comes first, so stored assets avoid any network request.
            List<IAssetRetriever> assetRetrievers = new List<IAssetRetriever>
            {
                new LocalAssetRetriever(_assetDatabaseContext)
            };

            // Gateways come from the stage client. If none answer the ping, only the local
            // retriever remains.
            var client = new QUDONFTClient(QUDONFTClient.EClientType.stage);
            var ipfsWebServices = await client.GetIPFSGatewaysAsync();
            var ipfsClient = new IpfsClient(null, ipfsWebServices);
            if (await ipfsClient.PingGateways())
            {
                assetRetrievers.Add(new IpfsAssetRetriever(ipfsClient));
            }
            else
            {
                Debug.LogError("The IPFS client was not able to ping the gateways provided and this prevents the loader from retrieving NFTs from the IPFS service");
            }

            return new FallbackAssetRetriever(assetRetrievers, 2, 0);
        }
        
        #endregion
    }
}
