/*
 * Finds .glb, .gltf and .qnft files in the streaming-assets ModelLibrary folder and its direct
 * subfolders, gives each a preview sprite, and stores those previews as PNGs alongside a JSON
 * metadata file. InitializeAsync fixes the order: create the folder, load or create the metadata,
 * collect the models, build the previews, then write the previews and metadata. A preview comes
 * from a cached PNG when the model's name is already in the metadata; otherwise the model is
 * imported and rendered. All state is static and shared, and entries are keyed by file name
 * without extension, so same-named files in different folders share one entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;


public static class ModelLibrary
{
    /// <summary>
    /// Root object read from and written to cache-metadata.json; CachedEntries maps a model name
    /// (file name without extension) to its cache entry.
    /// </summary>
    public class CacheMetadata
    {
        public string                                          Version;
        public Dictionary<string, ModelCacheEntry>             CachedEntries;
    }

    public class ModelInfo
    {
        public string                                          Name { get; set; }
        public string                                          Extension { get; set; }
        public string                                          Path { get; set; }
        public Sprite                                          PreviewImage { get; set; }
    }
    
    /// <summary>
    /// Per-model record in the metadata; PreviewImagePath is the written PNG path, or null when no
    /// preview was written.
    /// </summary>
    public struct ModelCacheEntry
    {
        public string                                          Extension;
        public string                                          Hash;
        public string                                          PreviewImagePath;
    }
    
    /// <summary>
    /// Compared case-sensitively with FileInfo.Extension, so only these exact lowercase endings
    /// match.
    /// </summary>
    private static readonly string[]                           _acceptableModelExtensions = { ".glb", ".gltf", ".qnft" };
    /// <summary>
    /// Width and height in pixels passed to the preview renderer.
    /// </summary>
    private static readonly Vector2Int                         _previewTextureSize = new(256, 256);
    /// <summary>
    /// Computed on each access from Application.streamingAssetsPath; the cache folder and metadata
    /// file paths are built on top of it.
    /// </summary>
    private static string                                      _modelRootPath => Application.streamingAssetsPath + "/ModelLibrary";
    private static string                                      _cachePath => _modelRootPath + "/ModelLibraryCache";
    private static string                                      _cacheMetaDataFilePath => _cachePath + "/cache-metadata.json";

    private static bool                                        _isInitialized;
    private static DirectoryInfo                               _modelRootDirectoryInfo;
    private static Dictionary<string, Texture2D>               _modelPrints;
    private static List<ModelInfo>                             _models;
    /// <summary>
    /// Null until InitializeAsync has collected the models.
    /// </summary>
    public static List<ModelInfo>                              Models => _models;

    private static CacheMetadata                               _cacheMetadata;

    public static bool                                         IsInitialized => _isInitialized;

    public static async UniTask InitializeAsync()
    {
        if (_isInitialized)
        {
            Debug.LogError("Model Library already initialized!");
            return;
        }
        
        // Set before the first await, so a second call, even one made while the first is still
        // running, logs an error and returns.
        _isInitialized = true;
        
        if (!Directory.Exists(_modelRootPath))
        {
            Directory.CreateDirectory(_modelRootPath);
        }

        // Must finish before previews are built, because GenerateModelPreviewsAsync and
        // CacheModels both read _cacheMetadata.CachedEntries.
        await InitializeCacheAsync();
        _modelRootDirectoryInfo = new DirectoryInfo(_modelRootPath);
        
        _models = GetAllModelsFromDirectory(_modelRootDirectoryInfo, _acceptableModelExtensions);
        _modelPrints = new Dictionary<string, Texture2D>();
        
        await GenerateModelPreviewsAsync();
        // Runs after previews so each model's sprite texture can be written as a PNG into the
        // cache.
        await CacheModels(_models);
    }

    /// <summary>
    /// Only one level of subfolders is searched: the top call passes recursiveSearch true and each
    /// subfolder call passes false. For example, ModelLibrary/cars/car.glb is found but
    /// ModelLibrary/cars/old/car.glb is not.
    /// </summary>
    private static List<ModelInfo> GetAllModelsFromDirectory(DirectoryInfo directoryInfo, string[] allowedExtensions, bool recursiveSearch = true)
    {
        var result = new List<ModelInfo>();
        
        // Check for allowed files
        var filesInfo = directoryInfo.GetFiles();
        foreach (var file in filesInfo)
        {
            foreach (var allowedExtension in allowedExtensions)
            {
                if (file.Extension.Equals(allowedExtension))
                {
                    // Name drops every occurrence of the extension text, so car.glb becomes car;
                    // the break below stops at the first matching extension.
                    result.Add(new ModelInfo
                               {
                                   Name = file.Name.Replace(allowedExtension, string.Empty),
                                   Path = file.FullName,
                                   Extension = file.Extension,
                                   PreviewImage = null
                               });
                    break;
                }
            }
        }
      
        // Recursive Search
        if (recursiveSearch)
        {
            var subDirectoriesInfo = directoryInfo.GetDirectories();
            foreach (var subDirectoryInfo in subDirectoriesInfo)
            {
                // A subfolder whose full path ends with the cache path is not scanned.
                if (subDirectoryInfo.FullName.EndsWith(_cachePath)) continue;
                
                var models = GetAllModelsFromDirectory(subDirectoryInfo, allowedExtensions,false);
                result.AddRange(models);
            }
        }

        return result;
    }
    
    private static async UniTask GenerateModelPreviewsAsync()
    {
        // One temporary loader imports every uncached model in turn and is destroyed at the end.
        var tempModelLoader = new GameObject("TempModelLoader").AddComponent<ModelLoader>();
            
        foreach (var model in Models)
        {
            // Uses Unity's object check, so a sprite that is missing or destroyed counts as
            // absent.
            if (!model.PreviewImage)
            {
                Texture2D resultTexture = null;

                // A cached entry whose preview path is null makes the file read throw;
                // RetrieveTextureFromCachedModel catches it and returns null, so the error below
                // is logged and the model gets no preview.
                if (_cacheMetadata.CachedEntries.ContainsKey(model.Name))
                {
                    resultTexture = await RetrieveTextureFromCachedModel(_cacheMetadata.CachedEntries[model.Name]);
                }
                else
                {
                    GameObject modelGameObject = await tempModelLoader.ImportModel(model.Path);
                    if (modelGameObject)
                    {
                        resultTexture = RuntimePreviewGenerator.GenerateModelPreview(modelGameObject.transform,
                            _previewTextureSize.x,
                            _previewTextureSize.y,
                            false);
                        // The imported object is needed only for rendering and is destroyed right
                        // after.
                        UnityEngine.Object.Destroy(modelGameObject);
                    }
                }

                if (resultTexture)
                {
                    // The sprite spans the whole texture, with its pivot at the centre.
                    model.PreviewImage = Sprite.Create(resultTexture,
                        new Rect(0, 0, resultTexture.width, resultTexture.height),
                        Vector2.one * .5f);
                }
                else
                {
                    Debug.LogError($"There was an issue trying to create a preview texture for model named '{model.Name}'");
                }

                resultTexture = null;
            }
        }
            
        UnityEngine.Object.Destroy(tempModelLoader.gameObject);
    }
    
    private static async UniTask InitializeCacheAsync()
    {
        if (!Directory.Exists(_cachePath))
        {
            Directory.CreateDirectory(_cachePath);
        }

        if (!File.Exists(_cacheMetaDataFilePath))
        {
            // Creates an empty metadata file and closes the handle at once, so the later
            // WriteAllTextAsync can open it.
            File.Create(_cacheMetaDataFilePath).Dispose();
        }
        else
        {
            var cacheMetaData = await File.ReadAllTextAsync(_cacheMetaDataFilePath);

            // An existing but empty file is logged as an error and then replaced by the fallback
            // below.
            if (!string.IsNullOrEmpty(cacheMetaData))
            {
                try
                {
                    _cacheMetadata = JsonConvert.DeserializeObject<CacheMetadata>(cacheMetaData);
                }
                catch (Exception e)
                {
                    Debug.LogError("There was an issue parsing the data for the cache");
                    Debug.LogException(e);
                }
            }
            else
            {
                Debug.LogError("There was an error when reading the cache metadata");
            }
        }

        // Falls back to a fresh metadata object, stamped with the running application version,
        // when the file was new, empty or unparsable, or parsed to null.
        _cacheMetadata ??= new CacheMetadata
                           {
                               Version = Application.version,
                               CachedEntries = new Dictionary<string, ModelCacheEntry>()
                           };
    }

    /// <summary>
    /// Names already in the cache get a rewritten entry. New names get an entry whose preview path
    /// points at their written preview, or null when they have no preview. The metadata is then
    /// saved to the metadata file.
    /// </summary>
    private static async UniTask CacheModels(IList<ModelInfo> models)
    {
        foreach (var model in models)
        {
            // Every name already present is rewritten on each run, so its PNG is written again
            // even when the preview was just read from that same file.
            if (_cacheMetadata.CachedEntries.ContainsKey(model.Name))
            {
                var cachedEntry = _cacheMetadata.CachedEntries;
                cachedEntry[model.Name] = await ResolveConflictAsync(model, _cacheMetadata.CachedEntries[model.Name]);
                continue;
            }

            // Example: a new model car.glb with a preview gets Extension .glb, Hash null and
            // PreviewImagePath set to the cache folder's car-preview.png; if the PNG write fails,
            // the path is null.
            _cacheMetadata.CachedEntries[model.Name] = new ModelCacheEntry
                                                       {
                                                           Extension = model.Extension,
                                                           Hash = null,
                                                           PreviewImagePath = model.PreviewImage
                                                               ? await CacheModelImage(model.Name, model.PreviewImage.texture)
                                                               : null
                                                       };
        }

        // The whole metadata is serialized and overwrites the file; entries for models no longer
        // on disk remain, since nothing here removes them.
        await File.WriteAllTextAsync(_cacheMetaDataFilePath, JsonConvert.SerializeObject(_cacheMetadata));
    }

    /// <summary>
    /// Writes the texture as a PNG named after the model in the cache folder, replacing any earlier
    /// file, and returns that path; on any failure it logs the error and returns null.
    /// </summary>
    private static async UniTask<string> CacheModelImage(string modelName, Texture2D modelTexture, CancellationToken cancellationToken = default)
    {
        var filePath = _cachePath + $"/{modelName}-preview.png";

        try
        {
            await File.WriteAllBytesAsync(filePath, modelTexture.EncodeToPNG(), cancellationToken);

            return filePath;
        }
        catch (Exception e)
        {
            Debug.LogError($"There was an issue when trying to cache '{modelName}' preview image");
            Debug.LogException(e);
        }

        return null;
    }

    /// <summary>
    /// Loads the PNG bytes into a placeholder 1x1 texture, which LoadImage resizes to the image;
    /// any failure, including a null path, is logged and returns null.
    /// </summary>
    private static async UniTask<Texture2D> RetrieveTextureFromCachedModel(ModelCacheEntry modelCacheEntry,
                                                                           CancellationToken cancellationToken = default)
    {
        try
        {
            Texture2D texture = new Texture2D(1,1);
            texture.LoadImage(await File.ReadAllBytesAsync(modelCacheEntry.PreviewImagePath, cancellationToken));

            return texture;
        }
        catch (Exception e)
        {
            Debug.LogError("There was an issue when trying to load a cached model image'");
            Debug.LogException(e);
        }

        return null;
    }

    /// <summary>
    /// Builds a fresh entry instead of editing the old one: the extension comes from the current
    /// file, and the preview path is set only when a preview exists, so a model without a preview
    /// loses its old path.
    /// </summary>
    private static async UniTask<ModelCacheEntry> ResolveConflictAsync(ModelInfo newModel,
                                                                       ModelCacheEntry previousCachedModel,
                                                                       CancellationToken cancellationToken = default)
    {
        var returnEntry = new ModelCacheEntry
                          {
                              Extension = newModel.Extension,
                              Hash = null
                          };

        if (newModel.PreviewImage)
        {
            var previewImagePath = await CacheModelImage(newModel.Name,
                newModel.PreviewImage.texture,
                cancellationToken);
            returnEntry.PreviewImagePath = previewImagePath;
        }

        return returnEntry;
    }
}
