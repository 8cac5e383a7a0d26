/*
 * Lets the user pick a model or image file, imports it, and sends a rendered preview to
 * ThumbnailManager. A pick request records the mode in pickingMaterial, cancels any earlier
 * pending request and waits on the file-picker coroutine. Its callback passes the chosen path
 * through OnFilePicked to OnModelPicked or OnMaterialPicked. Models get a loader chosen by
 * extension, and images become a Standard material. Finished thumbnails are parked in tempTex with
 * a pending flag, so the thumbnail methods can place them under the matching list.
 */
using System.IO;
using Cysharp.Threading.Tasks;
using UnityEngine;
using System.Threading;
using Siccity.GLTFUtility;
using FenveNix.NFTLoader;
using UnityEngine.Networking;

public class AssetImporter : MonoBehaviour
{
    /// <summary>
    /// Replaced whenever the picked extension needs a different loader type. A .qnft loader is also
    /// rebuilt when the file's directory changes.
    /// </summary>
    public IModelLoader loader;

    public ThumbnailManager thumbnailManager;

    CancellationTokenSource _cancellationToken;
    /// <summary>
    /// Read by OnFilePicked only after the picker returns, so the most recent request decides
    /// whether the file is handled as a model or an image.
    /// </summary>
    bool pickingMaterial;
    Material lastLoadedMaterial;
    GameObject lastLoadedModel;
    string lastNftDirectory;

    static readonly int MainTex = Shader.PropertyToID("_MainTex");

    Texture2D tempTex;
    /// <summary>
    /// Each pending flag is cleared once its thumbnail is placed, so one flag set places a
    /// thumbnail at most once.
    /// </summary>
    bool awaitingMatThumb;
    bool awaitingMeshThumb;

    readonly string[] materialFileTypes = new string[] { ".png", ".jpg" };
    readonly string[] modelFileTypes = new string[] { ".gltf", ".glb", ".qnft" };

    public async void RequestModelPickFile()
    {
        pickingMaterial = false;
        //Cancel the previous operation, if it is running
        if (_cancellationToken != null)
            _cancellationToken.Cancel();
        _cancellationToken = new CancellationTokenSource();
        await AssetImporterFilePicker.LoadFile(modelFileTypes, async filePicked =>
        {
            if (filePicked)
                await OnFilePicked(AssetImporterFilePicker.LastLoadedFile);
        }).ToUniTask(cancellationToken: _cancellationToken.Token);
    }

    public async void RequestMaterialPickFile()
    {
        pickingMaterial = true;
        //Cancel the previous operation, if it is running
        if (_cancellationToken != null)
            _cancellationToken.Cancel();
        _cancellationToken = new CancellationTokenSource();
        await AssetImporterFilePicker.LoadFile(materialFileTypes, async filePicked =>
        {
            if (filePicked)
                await OnFilePicked(AssetImporterFilePicker.LastLoadedFile);
        }).ToUniTask(cancellationToken: _cancellationToken.Token);
    }

    private async UniTask OnFilePicked(string filepath)
    {
        if (!pickingMaterial)
        {
            GameObject tempModel = await OnModelPicked(filepath);
            lastLoadedModel = tempModel;
            // OnModelLoaded has already started its thumbnail render by the time the model is
            // destroyed here. lastLoadedModel keeps only the reference.
            Destroy(lastLoadedModel);
        }
        else
        {
            Material tempMat = await OnMaterialPicked(filepath);
            lastLoadedMaterial = tempMat;
        }
    }

    public async UniTask<GameObject> OnModelPicked(string filepath)
    {
        if (filepath == null)
        {
            Debug.LogWarning("path was empty, failed to load model!");
            return null;
        }
        // The extension is taken from the last dot and lowercased, so "Assets/Car.GLB" gives
        // ".glb". A path with no dot makes LastIndexOf return -1, and Substring then throws.
        string fileExtension = filepath.ToLower().Substring(filepath.LastIndexOf('.'));
        UniTask<GameObject> operation = new UniTask<GameObject>();

        switch (fileExtension)
        {
            case ".gltf":
            case ".glb":
            {
                // The existing loader is reused only when its type is exactly GLTFLoader; a
                // subclass fails the GetType check and is replaced.
                if (loader is null || loader.GetType() != typeof(GLTFLoader))
                    loader = new GLTFLoader();
                operation = loader.ImportModelAsync(filepath);
                break;
            }
            case ".qnft":
            {
                if (loader is null || loader.GetType() != typeof(DefaultNamespace.NFTObjectLoader)
                    || lastNftDirectory != Path.GetDirectoryName(filepath))
                {
                    // The retriever is bound to the .qnft file's directory and reused only while
                    // later .qnft files come from that same directory.
                    lastNftDirectory = Path.GetDirectoryName(filepath);
                    NftLoaderBuilder nftLoaderBuilder = new NftLoaderBuilder()
                        .BuildNFTLoaderCustom(new FenveNix.NFTLoader.Retrievers.LocalFileAssetRetriever(Path.GetDirectoryName(filepath)));
                    loader = new DefaultNamespace.NFTObjectLoader(nftLoaderBuilder.GetNFTLoader());
                    
                }

                // The loader receives the bare name, so "C:/nfts/robot.qnft" becomes "robot",
                // which is resolved through the directory retriever.
                operation = loader.ImportModelAsync(Path.GetFileName(filepath).Replace(".qnft", ""));
                break;
            }

            default:
                Debug.LogWarning($"Path leads to unsupported or unrecognized file type. Supported file types are: {string.Join(", ", modelFileTypes)}");
                return null;
        }
        GameObject importedModel = await operation;
        // Only a non-null import gets a thumbnail, but awaitingMeshThumb is set either way.
        if (importedModel)
            OnModelLoaded(importedModel);
        awaitingMeshThumb = true;
        return importedModel;
    }

    private async UniTask<Material> OnMaterialPicked(string filepath)
    {
        var bytesPath = await File.ReadAllBytesAsync(filepath);
        // LoadImage replaces the 0x0 size with the decoded image's dimensions.
        var texture = new Texture2D(0, 0);
        texture.LoadImage(bytesPath);
        Material newMat = new Material(Shader.Find("Standard"))
        {
            name = Path.GetFileName(filepath)
        };
        newMat.SetTexture(MainTex, texture);

        // A temporary sphere displays the material for a screen-sized thumbnail render and is
        // destroyed once the thumbnail has been read back.
        GameObject showSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        showSphere.GetComponent<MeshRenderer>().material = newMat;
        Texture2D texture2D = await thumbnailManager.CreateThumbnail(showSphere, Screen.width, Screen.height);
        tempTex = texture2D; 
        awaitingMatThumb = true;

        Destroy(showSphere);
        return newMat;
    }

    public void LoadModel()
    {
        RequestModelPickFile();
    }

    public void LoadMaterial()
    {
        RequestMaterialPickFile();
    }

    void MaterialThumbnailLoaded()
    {
        if (awaitingMatThumb)
        {
            thumbnailManager.AssignThumbnail(tempTex, thumbnailManager.materialListParent);
            awaitingMatThumb = false;
        }
    }
    void MeshThumbnailLoaded()
    {
        if (awaitingMeshThumb)
        {
            thumbnailManager.AssignThumbnail(tempTex, thumbnailManager.meshListParent);
            awaitingMeshThumb = false;
        }
    }

    /// <summary>
    /// Refreshes tempTex from the manager's latest render, then places it under each list whose
    /// flag is pending. If both flags are set, the same texture is placed twice.
    /// </summary>
    void ThumbnailFinished()
    {
        tempTex = thumbnailManager.LastCreatedThumb;
        if (awaitingMatThumb)
        {
            thumbnailManager.AssignThumbnail(tempTex, thumbnailManager.materialListParent);
            awaitingMatThumb = false;
        }
        if (awaitingMeshThumb)
        {
            thumbnailManager.AssignThumbnail(tempTex, thumbnailManager.meshListParent);
            awaitingMeshThumb = false;
        }
    }

    public async void OnModelLoaded(GameObject importedModel)
    {

        // Uses a fixed 105x130 size. The result replaces tempTex without setting a flag, because
        // OnModelPicked sets awaitingMeshThumb itself.
        Texture2D texture2D = await thumbnailManager.CreateThumbnail(importedModel, 105, 130);
        tempTex = texture2D;
    }
}
