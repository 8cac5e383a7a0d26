/*
 * Renders objects to textures with a dedicated camera and turns the results into sprite thumbnails
 * in UI lists. On Awake it imports every file in each configured StreamingAssets folder through
 * AssetImporter, renders a thumbnail, adds it to a list and destroys the imported object.
 * CreateThumbnail points the camera at a temporary render texture and renders at once.
 * OnPostRender copies the pixels into _lastCreatedThumb, and the method returns that field after
 * the frame ends. All calls share that field and the render flag, and Awake awaits them one at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using System.ComponentModel;
using System;

[System.Serializable]
public class StreamingAssetsThumbnailGroup
{
    public bool areMaterials;
    public int thumbWidth;
    public int thumbHeight;
    [Description("Include only folder paths within the streaming assets folder. Streaming Assets folder path is added through code.")]
    public string libraryPath;
}

[System.Serializable]
public class Thumbnail
{
    public bool isMaterial;
    public int thumbWidth;
    public int thumbHeight;
    public GameObject screenshotTarget;
}

public class ThumbnailManager : MonoBehaviour
{
    public Camera screenshotCamera;
    public StreamingAssetsThumbnailGroup[] thumbnailGroups;
    public AssetImporter importer;
    public GameObject thumbnailPrefab;

    public GameObject meshListParent;
    public GameObject materialListParent;

    public List<GameObject> modelThumbnailObjects;
    public List<GameObject> materialThumbnailObjects;

    [Description("Distance of Object from screenshot camera")]
    public float distanceFromCamera;

    Vector2 tempTexSize;
    GameObject tempTexObject;
    Texture2D _lastCreatedThumb;
    bool queueRender;
    public Texture2D LastCreatedThumb => _lastCreatedThumb;

    private async void Awake()
    {
        modelThumbnailObjects = new List<GameObject>();
        materialThumbnailObjects = new List<GameObject>();
        if (importer == null)
        {
            if (!TryGetComponent(out importer))
            {
                Debug.LogError("Missing ModelLoader in scene, please add and assign ModelLoader component to ThumbnailManager component / object");
                return;
            }
        }
        foreach (StreamingAssetsThumbnailGroup group in thumbnailGroups)
        {
            // The folder path is joined with '/', but file names are appended with no separator,
            // so libraryPath must end with one. For example, "Models/" gives
            // ".../StreamingAssets/Models/car.glb".
            group.libraryPath = Application.streamingAssetsPath + '/' + group.libraryPath;
            DirectoryInfo dir = new DirectoryInfo(group.libraryPath);
            FileInfo[] info = dir.GetFiles("*");
            Debug.Log($"Loading files from \"{group.libraryPath}\", found {info.Length} files");
            for (int i = 0; i < info.Length; i++)
            {
                // Files with extensions the importer does not support come back null and are
                // skipped.
                GameObject importedObject = await importer.OnModelPicked(group.libraryPath + info[i].Name);
                if (importedObject != null)
                {
                    Texture2D showTexture = await CreateThumbnail(importedObject.gameObject, group.thumbWidth, group.thumbHeight);
                    // Thumbnails from material groups also go into modelThumbnailObjects; only
                    // their parent list differs.
                    modelThumbnailObjects.Add(AssignThumbnail(showTexture, group.areMaterials ? materialListParent : meshListParent));
                    Destroy(importedObject);
                }
            }
        }
    }

    public async UniTask<Texture2D> CreateThumbnail(GameObject go, int width, int height)
    {
        if (go == null)
        {
            Debug.LogError("Object missing, can't make thumbnail");
            return null;
        }
        tempTexObject = go;
        tempTexSize = new Vector2(width, height);

        // A temporary render texture with a 16-bit depth buffer, released again in OnPostRender.
        screenshotCamera.targetTexture = RenderTexture.GetTemporary((int)tempTexSize.x, (int)tempTexSize.y, 16);
        queueRender = true;
        screenshotCamera.Render();

        await OnRenderFinish().ToUniTask(this);
        // _lastCreatedThumb is not cleared before rendering, so this check catches only the case
        // where no thumbnail has ever been produced.
        if (_lastCreatedThumb == null)
        {
            Debug.LogWarning("failed to create a thumbnail");
            return null;
        }

        return _lastCreatedThumb;
    }

    public GameObject AssignThumbnail(Texture2D thumbnail, GameObject thumbParent)
    {
        GameObject thumb = Instantiate(thumbnailPrefab, thumbParent.transform);
        // The pivot argument uses integer halves, for example (52, 65) for a 105x130 thumbnail.
        Sprite showSprite = Sprite.Create(thumbnail, new Rect(0, 0, thumbnail.width, thumbnail.height), new Vector2(thumbnail.width / 2, thumbnail.height / 2));
        thumb.transform.GetComponent<Image>().sprite = showSprite;
        return thumb;
    }

    private IEnumerator OnRenderFinish()
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Unity calls this after the camera on this GameObject renders. queueRender limits the capture
    /// to renders started by CreateThumbnail.
    /// </summary>
    private void OnPostRender()
    {
        if (queueRender)
        {
            RenderTexture renderTexture = screenshotCamera.targetTexture;
            // Create a new Rect with the dimensions of the Render Texture
            Rect rectReadPicture = new Rect(0, 0, renderTexture.width, renderTexture.height);

            _lastCreatedThumb = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
            // ReadPixels copies from the active render target, which at this point is the camera's
            // target texture.
            _lastCreatedThumb.ReadPixels(rectReadPicture, 0, 0);
            _lastCreatedThumb.Apply();
            RenderTexture.ReleaseTemporary(renderTexture);
            // Clearing the target returns the camera to its normal output for later frames.
            screenshotCamera.targetTexture = null;
            queueRender = false;
        }
    }
}
