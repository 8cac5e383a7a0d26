using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Cysharp.Threading.Tasks;
using FenveNix.NFTCommon;
using FenveNix.NFTFactory.Exporters;
using FenveNix.NFTCommon.Utils;
using Newtonsoft.Json;
using UnityEngine;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Interfaces;
using FenveNix.NFTCommon.Puppets;
using Debug = UnityEngine.Debug;

namespace FenveNix.NFTFactory
{
    /// <summary>
    /// Default implementation of an NFT Factory
    /// </summary>
    public class NftFactory : INftFactory
    {
        /// <summary>
        /// Default exporters come first, so on a type both a default and a custom exporter accept,
        /// the default one wins, since lookups take the first match.
        /// </summary>
        private readonly List<ComponentExporter> _componentExporters;
        private readonly List<DataExporter> _dataExporters;

        /// <summary>
        /// Creates a factory with the default exporters, extended by any custom exporters provided.
        /// </summary>
        /// <param name="customComponentExporters">Additional component exporters, or null.</param>
        /// <param name="customDataExporters">Additional data exporters, or null.</param>
        public NftFactory(List<ComponentExporter> customComponentExporters = null, List<DataExporter> customDataExporters = null)
        {
            // Copied into a new list so that adding custom exporters never alters the list the
            // DefaultExporter instance holds.
            _componentExporters = new List<ComponentExporter>(new DefaultExporter().Exporters);
            _dataExporters = new List<DataExporter>(new DefaultDataExporters().Exporters);

            // A null list means no extension; an empty list has the same effect.
            if (customComponentExporters != null)
            {
                _componentExporters.AddRange(customComponentExporters);
            }
            if (customDataExporters != null)
            {
                _dataExporters.AddRange(customDataExporters);
            }

        }

        /// <summary>
        /// Stores an object on the asset's local "database". It will use the provided objectName to store it into the file.
        /// </summary>
        /// <param name="asset">The asset that is being processed</param>
        /// <param name="objectToStore">The object to store</param>
        /// <param name="objectName">The name to refer the stored object later, normally the file name</param>
        /// <param name="storagePath">The output field that will tell where the object is stored within asset database</param>
        /// <returns>If the data was stored correctly or not</returns>
        public bool StoreOnFactory(Asset asset, object objectToStore, string objectName, out string storagePath)
        {
            //Check if the temp dir exists, otherwise create it....
            CheckTempNftStorageDir();

            // The target directory is ensured before storing, but the data itself goes into the
            // in-memory asset database, not onto disk.
            try
            {
                //Create the object path.
                storagePath = objectName + ".qobj";

                //We should convert the class to json string and then convert that in to a array of bytes
                //before storing it. Since we're storing json from serialized classes, we'll tag the data's path
                //to information about the object type so the assetLoader can be able to include it during its
                //processing stages and store the object class
                if (objectToStore is not byte[])
                {
                    // Null and default-valued members are left out of the JSON, so a reader must
                    // treat a missing field as its default.
                    var serializedClass = JsonConvert.SerializeObject(objectToStore,
                        new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore });
                    AddToInternalStorage(asset, storagePath, Encoding.UTF8.GetBytes(serializedClass));
                }
                else
                {
                    // Byte arrays are stored as given, with no JSON wrapping.
                    AddToInternalStorage(asset, storagePath, objectToStore as byte[]);
                }

                return true;
            }
            catch (Exception e)
            {
                // If objectToStore is null the serializer writes "null", so this path is reached
                // only by other failures; GetType on a null value here would itself throw.
                Debug.LogError($"There was a problem when trying to store an object of type {objectToStore.GetType().Name}!\n{e.Message}\n{e.StackTrace}");
            }

            // A failed store clears storagePath to empty, whereas Store keeps the built path even
            // on failure.
            storagePath = String.Empty;
            return false;
        }

        /// <summary>
        /// Creates an asset package (storage) from the asset provided on the parameters
        /// </summary>
        /// <param name="asset">The asset to be packaged</param>
        /// <returns>An AssetStorage with all the information...</returns>
        public AssetStorage PackageAsset(Asset asset)
        {
            // A null result is what every save and byte method receives when packaging fails.
            if (asset == null)
            {
                Debug.LogError("Can't package a null asset!");
                return null;
            }

            try
            {
                // The Database dictionary is serialized to JSON, compressed with ZipString and
                // then Base64-encoded, so a reader must reverse these three steps in the opposite
                // order.
                return new AssetStorage
                {
                    Version = "0.1.0",
                    EngineOrigin = "Unity",
                    EngineVersion = Application.unityVersion,
                    CustomData = (Dictionary<string, object>)asset.CustomData,
                    Name = asset.Name,
                    AssetType = asset.Type,
                    Data = AssetSerializer.SerializeObject(asset, true),
                    Database = Convert.ToBase64String(CompressionUtils.ZipString(JsonConvert.SerializeObject(asset.Database)))
                };
            }
            catch (Exception e)
            {
                Debug.LogError(
                    $"There was an error when packaging the asset!\n{e.Message}\n{e.StackTrace}");
            }

            return null;
        }

        /// <summary>
        /// Given a game object, the Factory will process it and create an Asset Object.
        /// </summary>
        /// <param name="gameObject">The object that will be processed and converted into an asset</param>
        /// <returns>The asset packaged with the main object that was processed...</returns>
        public AssetObject CreateAssetFromGameObject(GameObject gameObject)
        {
            try
            {
                // The asset object is built before the tree walk because the exporters add meshes
                // and materials to it while they run.
                var assetObject = new AssetObject(new Asset(), gameObject, null, this);
                assetObject.Asset.ObjectTree = ProcessObjectTree(gameObject, assetObject);
                return assetObject;
            }
            catch (Exception e)
            {
                Debug.LogError($"There's a problem when creating an NFT from a GameObject!\n{e.Message}\n{e.StackTrace}");
            }

            return null;
        }

        /// <summary>
        /// Returns a Data Exporter based on the data type.
        /// </summary>
        /// <param name="typeName">The data type the exporter supports.</param>
        /// <returns>The Data Exporter</returns>
        public IDataExport GetDataExporter(Type typeName)
        {
            if (_dataExporters == null || _dataExporters.Count == 0)
            {
                Debug.LogWarning("No data exporters found!");
                return null;
            }

            // All matches are collected only to warn about ambiguity; the first match in list
            // order (defaults before custom) is still used.
            var exporters = _dataExporters.Where(x => x.CanConvert(typeName)).ToArray();
            if (exporters.Length == 0)
            {
                Debug.LogWarning($"No data exporter found for data type '{typeName}'!");
                return null;
            }
            if (exporters.Length > 1)
            {
                Debug.LogWarning($"Multiple data exporters found for data type '{typeName}'!");
            }
            return exporters[0];
        }

        /// <summary>
        /// Stores the asset contents into a file on disk.
        /// </summary>
        /// <param name="asset">The asset to have its contents stored into a file on disk.</param>
        /// <param name="path">The path of the file that the asset will be stored on.</param>
        /// <returns>The result of the method.</returns>
        public bool SaveAssetLocally(Asset asset, string path)
        {
            // PackageAsset returns null on failure, which is reported as a failed save.
            var package = PackageAsset(asset);
            if (package == null)
            {
                return false;
            }

            try
            {
                File.WriteAllText(path, JsonConvert.SerializeObject(package));
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(
                    $"There was an error when saving the asset locally!\n{e.Message}\n{e.StackTrace}");
            }

            return false;
        }

        /// <summary>
        /// Async twin of SaveAssetLocally, with the same null-package behaviour.
        /// </summary>
        public async UniTask<bool> SaveAssetLocallyAsync(Asset asset, string path)
        {
            var package = PackageAsset(asset);
            if (package == null)
            {
                return false;
            }

            try
            {
                await File.WriteAllTextAsync(path, JsonConvert.SerializeObject(package));
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(
                    $"There was an error when saving the asset locally!\n{e.Message}\n{e.StackTrace}");
            }

            return false;
        }

        /// <summary>
        /// Returns the asset as an array of bytes
        /// </summary>
        /// <param name="asset">The asset to convert</param>
        /// <returns>An array of bytes containing the asset</returns>
        public byte[] GetAssetBytes(Asset asset)
        {
            // A failed package gives null, as a failed conversion below does.
            var package = PackageAsset(asset);
            if (package == null)
            {
                return null;
            }

            try
            {
                return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(package));
            }
            catch (Exception e)
            {
                Debug.Log($"Couldn't get the file bytes for asset '{asset.Name}'!");
                Debug.LogException(e);
            }

            return null;
        }

        #region InternalMethodsOperations
        /// <summary>
        /// Depth-first walk: components are exported before children, so a parent's exporters
        /// always run before any child's. Deep hierarchies recurse once per level.
        /// </summary>
        private ObjectTree ProcessObjectTree(GameObject gameObject, AssetObject assetObject)
        {
            var transform = gameObject.transform;
            ObjectTree objTree = new()
            {
                ObjectId = gameObject.GetInstanceID(),
                ObjectName = gameObject.name,
                ChildObject = new List<ObjectTree>(),
                Components = ProcessComponents(gameObject, assetObject),
            };

            // ObjectId already holds the GameObject instance ID, so both IDs in this log are the
            // same value.
            Debug.Log($"Processing Object name: {objTree.ObjectName} || Object Transform ID: {objTree.ObjectId} || Game Object ID : {gameObject.GetInstanceID()}");
            
            var childCount = transform.childCount;
            for (var i = 0; i < childCount; i++)
            {
                objTree.ChildObject.Add(ProcessObjectTree(transform.GetChild(i).gameObject, assetObject));
            }

            return objTree;
        }

        /// <summary>
        /// Processes and returns a list of all components on the game object, in the description format
        /// </summary>
        /// <param name="gameObject">The Game Object</param>
        /// <param name="assetObject">The Asset Object being processed</param>
        /// <returns>The list of Component Descriptions</returns>
        private List<ComponentDescription> ProcessComponents(GameObject gameObject, AssetObject assetObject)
        {
            List<ComponentDescription> componentDescriptions = new();
            var components = gameObject.GetComponents<Component>();

            //Do we have some components that are impacted by the export process?
            var beforeUpload = components.OfType<IOnBeforeAssetUpload>().ToList();
            // The hooks run before any export on this object, so changes they make are seen by the
            // exporters below. They run once per object in the walk.
            foreach (var t in beforeUpload)
            {
                t.OnBeforeAssetUpload(assetObject);
            }

            foreach (var component in components)
            {
                // Marked components are recorded by full type name with no data; unmarked ones use
                // the short Name, so the two forms are not interchangeable.
                if (Attribute.GetCustomAttribute(component.GetType(), typeof(TALDERENIncludeOnNft)) is TALDERENIncludeOnNft)
                {
                    componentDescriptions.Add(new ComponentDescription
                    {
                        ForceInclude = true,
                        ComponentType = component.GetType().FullName
                    });
                    continue;
                }
                componentDescriptions.Add(new ComponentDescription
                {
                    ComponentType = component.GetType().Name,
                    ComponentData = ProcessComponentData(component, assetObject)
                });
            }
            return componentDescriptions;
        }

        private ComponentData ProcessComponentData(Component component, AssetObject assetObject)
        {
            // The first assignable exporter wins, so a base-type exporter listed earlier hides a
            // more specific one listed after it.
            var componentProcessor = _componentExporters.FirstOrDefault(x => x.CanConvert(component.GetType()));
            ComponentData componentData;
            if (componentProcessor != null)
            {
                try
                {
                    componentData = componentProcessor.ExportComponent(component, assetObject);
                }
                catch (Exception e)
                {
                    Debug.LogError(
                        $"There was an issue when processing component data from a processor! Processor Type: {componentProcessor.ResolveType().Name} from object: {component.name}\n{e.Message}\n{e.StackTrace}");
                    // A throwing exporter yields null data but the component entry is still added,
                    // the same as for an unsupported type.
                    componentData = null;
                }
            }
            else
            {
                Debug.LogWarning(
                    $"There's no support for component of type {component.GetType().Name}!");
                return null;
            }

            return componentData;
        }

        /// <summary>
        /// Same storage rules as StoreOnFactory, but this one rejects null up front and does not
        /// create the temp directory.
        /// </summary>
        public bool Store(Asset asset, object toStoreObject, string objectName, out string storagePath)
        {
            //Create the object path.
            storagePath = objectName + ".qobj";

            if (toStoreObject == null)
            {
                Debug.LogError($"Attempted to store a null object! Object Name: {objectName}. Skipping...");
                return false;
            }

            try
            {
                //We should convert the class to json string and then convert that in to a array of bytes
                //before storing it. Since we're storing json from serialized classes, we'll tag the data's path
                //to information about the object type so the assetLoader can be able to include it during its
                //processing stages and store the object class
                if (toStoreObject is not byte[])
                {
                    var serializedClass = JsonConvert.SerializeObject(toStoreObject,
                        new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore });
                    AddToInternalStorage(asset, storagePath, Encoding.UTF8.GetBytes(serializedClass));
                }
                else
                {
                    AddToInternalStorage(asset, storagePath, (byte[])toStoreObject);
                }

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError($"There was a problem when trying to store an object of type {toStoreObject.GetType().Name}!\n{e.Message}\n{e.StackTrace}");
            }

            return false;
        }

        #region AssetLocalDatabaseOperations
        /// <summary>
        /// The first write for a name wins; later data under the same name is dropped silently
        /// while the caller still gets true.
        /// </summary>
        private void AddToInternalStorage(Asset asset, string resourceName, byte[] data)
        {
            if (!asset.Database.ContainsKey(resourceName))
            {
                asset.Database.Add(resourceName, data);
            }
        }

        #endregion

        private void CheckTempNftStorageDir()
        {
            // Despite the name this is the project Assets data path, not a user home directory.
            var USER_HOME_DIR = Application.dataPath;
            if (!Directory.Exists(USER_HOME_DIR + "/StreamingAssets"))
            {
                Directory.CreateDirectory(USER_HOME_DIR + "/StreamingAssets");
            }
            if (!Directory.Exists(USER_HOME_DIR + "/StreamingAssets/" + NFTCommon.Utils.Utils.TEMP_DIR))
            {
                Directory.CreateDirectory(USER_HOME_DIR + "/StreamingAssets/" + NFTCommon.Utils.Utils.TEMP_DIR);
            }
        }

        #endregion
    }
}
