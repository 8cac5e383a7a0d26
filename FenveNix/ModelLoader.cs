/*
 * Loads model files chosen through a file picker or passed as a path, and places the results under
 * a shared parent object. ImportModel checks the path, picks a loader from the extension and
 * awaits the loaded root. On success it records every descendant in allModels, then flattens the
 * hierarchy under parentObject. OnModelLoaded fires once for each object that ends up in the
 * scene. The last loader stays in _loaderContext, so SaveModel exports through whichever loader
 * ran most recently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Cysharp.Threading.Tasks;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.Events;

public class ModelLoader : MonoBehaviour
{
    /// <summary>
    /// Used only to build the warning text for unrecognized extensions; the switch below holds its
    /// own copy of these cases.
    /// </summary>
    private static readonly string[] supportedFiles = new[] {".gltf", ".glb", ".qnft"};

    [SerializeField] public GameObject parentObject;
    public UnityEvent<GameObject> OnModelLoaded;

    /// <summary>
    /// Holds every descendant of each imported model, in depth-first order; ClearModelsFromList
    /// destroys them and empties it.
    /// </summary>
    public List<GameObject> allModels = new List<GameObject>();

    public IModelLoader _loaderContext;
    private CancellationTokenSource _filePickerCancellationTokenSource;

    public IEnumerator RequestModelLoadFromPicker()
    {
        string filePath = null;
        // Waits for the picker and keeps only the first picked path; if nothing is chosen,
        // filePath stays null and no import runs.
        yield return FilePicker.RequestFilePath(pickedPaths =>
        {
            filePath = pickedPaths[0];
        }, "Import model", "Load", false, FileBrowser.PickMode.Files, null, null);
        
        if (!string.IsNullOrEmpty(filePath))
        {
            yield return ImportModel(filePath).ToCoroutine();
        }
    }

    public void ClearModelsFromList()
    {
        // Entries may already be destroyed elsewhere, so the null check uses Unity's
        // destroyed-object comparison before calling Destroy.
        foreach (var model in allModels)
        {
            if(model != null)
                Destroy(model);
        }
        allModels.Clear();
    }

    public async void RequestFilePath()
    {
        //Loading a file
        if (_filePickerCancellationTokenSource != null)
        {
            // A new request cancels the token of any picker wait still pending, so only the latest
            // request continues.
            _filePickerCancellationTokenSource.Cancel();
        }

        _filePickerCancellationTokenSource = new CancellationTokenSource();
        await FilePicker.LoadFile(async filePicked =>
                {
                    if (filePicked)
                    {
                        await OnFilePathPicked(FilePicker.LastLoadedFile);
                    }
                })
                .ToUniTask(PlayerLoopTiming.Update,
                    _filePickerCancellationTokenSource.Token).AsAsyncUnitUniTask();


    }

    private async UniTask OnFilePathPicked(string filepath)
    {
        await ImportModel(filepath);
    }

    public async UniTask<GameObject> ImportModel(string modelPath)
    {
        // The parent is created lazily at the origin under this component's GameObject, so an
        // import works even if none was assigned in the Inspector.
        if (!parentObject)
        {
            parentObject = new GameObject("ViewerParent")
            {
                transform =
                {
                    parent = gameObject.transform,
                    position = Vector3.zero,
                    rotation = Quaternion.identity,
                },
            };
        }
        if (modelPath == null)
        {
            Debug.LogWarning("Path was empty, failed to load model!");
            return null;
        }

        if (!File.Exists(modelPath))
        {
            Debug.LogError($"File path '{modelPath}' provided doesn't exist!");
            return null;   
        }

        GameObject loadedModel = null;
        // Takes the text from the last dot and lowercases it, so "Model.GLB" becomes ".glb"; a
        // path with no dot yields an empty string and falls to the default case.
        switch(modelPath.LastIndexOf('.') < 0 ? string.Empty : modelPath.ToLower().Substring(modelPath.LastIndexOf('.')))
        {
            case ".gltf":
            case ".glb":
                {
                    // An existing GLTFLoader is reused; any other loader type is replaced.
                    if(_loaderContext == null || _loaderContext.GetType() != typeof(GLTFLoader))
                    {
                        _loaderContext = new GLTFLoader();
                    }

                    loadedModel = await _loaderContext.ImportModelAsync(modelPath);
                    break;
                }
                
            case ".qnft":
                {
                    // Because the context is cleared first, a fresh NFT loader, with a file
                    // retriever rooted at the model's folder and a Unity asset cache, is built on
                    // every .qnft import.
                    _loaderContext = null;
  
                        if(_loaderContext == null || _loaderContext.GetType() != typeof(DefaultNamespace.NFTObjectLoader))
                        {
                            var builder = new FenveNix.NFTLoader.NftLoaderBuilder().BuildNFTLoaderCustom(new FenveNix.NFTLoader.Retrievers.LocalFileAssetRetriever(Path.GetDirectoryName(modelPath)));
                            
                            builder.AddCacheContext(new FenveNix.NFTLoader.UnityAssetCache());

                            _loaderContext = new DefaultNamespace.NFTObjectLoader(builder.GetNFTLoader());
                        }
                        // The NFT loader receives the file name without its ".qnft" part, e.g.
                        // "dragon.qnft" becomes "dragon", and resolves assets relative to the
                        // folder given to the retriever.
                        loadedModel = await _loaderContext.ImportModelAsync(Path.GetFileName(modelPath).Replace(".qnft", string.Empty));
                        
                
                    break;
                }
                
            default:
                Debug.LogWarning($"Path leads to unsupported or unrecognized file type. Supported file types are: {string.Join(", ", supportedFiles)}");
                return null;
        }
        
        var onComplete = loadedModel;
        // A null or destroyed result skips the scene setup, and the method returns it unchanged.
        if(onComplete)
        {
            OnModelImported(onComplete);
        }
        return onComplete;
    }

    public void SaveModel()
    {
        // Does nothing until a model has been imported and a loader is set.
        _loaderContext?.ExportFinalModel();
    }

    void OnModelImported(GameObject modelImported)
    {
        var imported = new List<GameObject>();
        // The descendant list must be collected before Reparent, which moves children and destroys
        // the root.
        AddToList(modelImported, imported);
        allModels.AddRange(imported);
        Reparent(modelImported, parentObject.transform, imported);
    }

    void AddToList(GameObject model, List<GameObject> list)
    {
        // Walks children depth-first, adding each child before recursing into it, so parents come
        // before their own descendants in the list.
        foreach (Transform m in model.transform)
        {
            list.Add(m.gameObject);

            if (model.transform.childCount > 0)
            {
                AddToList(m.gameObject, list);
            }
        }
    }

    // Moves the children of the imported root up one level and removes the intermediate root object.
    void Reparent(GameObject model, Transform parent, List<GameObject> list)
    {
        // The root is attached first so that, below, a child's grandparent is parentObject itself.
        model.transform.parent = parent;

        if (model.transform.childCount > 0)
        {
            foreach (var m in list)
            {
                // Only objects whose parent has the same name as the root are moved up; deeper
                // descendants stay under their own parents.
                if (m.transform.parent.gameObject.name == model.name)
                {
                    m.transform.parent = m.transform.parent.transform.parent;
                }
                // The event fires for every collected descendant, not only for the ones that were
                // moved.
                OnModelLoaded?.Invoke(m);
            }
            // The emptied root is destroyed; its former children now sit directly under
            // parentObject.
            Destroy(model);
        }
        else
        {
            // A root without children is kept as the model itself and centered on the parent.
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
            OnModelLoaded?.Invoke(model);
        }
    }
    #region Cache
    /// <summary>
    /// A cache that stores nothing: Contains and Remove report false, Get returns null and Put
    /// discards the value.
    /// </summary>
    public class NoCache : FenveNix.NFTCommon.Interfaces.ICacheable
    {
        public void Clear(){}

        public bool Contains(string key)
        {
            return false;
        }

        public object Get(string key)
        {
            return null;
        }

        public void Put(string key, object value)
        {
           
        }

        public bool Remove(string key)
        {
            return false;
        }
    }
}
#endregion
