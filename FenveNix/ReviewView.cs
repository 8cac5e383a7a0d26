using FenveNix.UI;
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using System;
using FenveNix.NFTCommon.DTOs;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using System.IO;
using System.Linq;
using LANMERIA.Users;
using LANMERIA;
using UnityEngine.Rendering;


using FenveNix.NFTCommon.Puppets;
using FenveNix.NFTCommon.Components;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using FenveNix.NFTFactory;
using UnityEngine.Networking;

/// <summary>
/// Final step: shows name, description, tags and a thumbnail, then on confirmation packs the item
/// by type and uploads it.
/// </summary>
public class ReviewView : ValidatableView
{
    [SerializeField] private IGADataInformations allIgaData; 
    
    public TMP_Text NFT_NameLabel;
    public TMP_Text NFT_DescriptionLabel;
    public TMP_InputField pricePVP;
    public Button mintAndUploadButton;
    
    public ReviewPropertiesHandler propertiesHandler;


    [Space(5f)]
    [Header("Root Objects")]

    public Transform pointsCardRoot;
    public Transform sensitiveContentRoot;

    [Space(5f)]
    [Header("Prefabs")]

    public SimplePointsCard simplePointsCard;
    public GameObject sensitiveContentLabel;

    private NFTPropertyPoints _nftPropertyPoints;
    private Dictionary<string, ValueTuple<GameObject, TMP_Text>>
       _createdSensitiveLabels;

    public List<SimplePointsCard> _createdSimplePropertyLabels;

    public TagsReview tagsReview; 

    [SerializeField] DefaultModelsController guideController;


    [SerializeField] Payment_Review paymentController;

    [SerializeField]
    [Header("Screenshot")]
    ThumbnailPreview thumbnailPreview;
   

    [SerializeField]
    [Header("Reviews Logic")]
    Weapon_Review weapon_Review;
    
    public override void Initialize()
    {
        base.Initialize();
        // Registered once in Initialize so repeated Show calls do not stack upload handlers.
        mintAndUploadButton.onClick.AddListener(OnMintAndUploadRequested);
    }
    public override bool ValidateView(out string validationError, bool goBack = false, bool goFowardOnly = false)
    {
        validationError = string.Empty;

        if (goBack)
        {
            Debug.Log("Go back -> Review and Upload");
        }

        return true;
    }
    public override void Hide()
    {
        base.Hide();
    }

    private void OnEnable()
    {
        

    }
    /// <summary>
    /// Preview needs the item saved first; confirming only opens the save-overwrite prompt.
    /// </summary>
    public void LoadPreviewMode() {
        GarageWindow.AddMessage(new GarageWindow.DisplayMessage
        {
            MessageType = GarageWindow.DisplayMessageType.WARNING,
            Title = "Preview Load",
            Subtitle = "To use Preview Mode , we will need to save first!",
            PositiveMessage = "Ok",


            OnConfirmedAction = async (canOverrite) =>
            {
                Save_Load.instance.EnableOverriteMsgForPreview();


            }
        });

    }

    public override void Show(Dictionary<string, object> args = null)
    {

        base.Show(args);
        GarageWindow.SetBackgroundState(true);

        HeaderComponent.instance.SetHeaderText("Review & Upload");
        HeaderComponent.instance.HeaderControllerState(HeaderComponent.HeaderState.isInGarageFlow);


        NftDetails nftdata = GarageStorageData.Instance.GetCurrentNFT();
        NFT_NameLabel.text = nftdata.Name.ToString();
        NFT_DescriptionLabel.text = nftdata.Description.ToString();

        tagsReview.InitializeReviewTags(nftdata.StyleTags, nftdata.ThemeTags);
        // Thumbnail comes from the packaged object set during the reference-asset step's
        // validation.
        thumbnailPreview.GenerateThumbnail(nftdata.NftObject);

    }

    private void OnMintAndUploadRequested()
    {
        GarageWindow.AddMessage(new GarageWindow.DisplayMessage
        {
            MessageType = GarageWindow.DisplayMessageType.INFO,
            Title = "Upload IGA",
            Subtitle = "Are you sure you want to upload your IGA? Once uploaded and validated by TALDEREN your IGA will become part of the blockchain. This action is irreversible.",
            PositiveMessage = "Upload",
            NegativeMessage = "Cancel",
            OnConfirmedAction = (shouldMintAndUpload) =>
            {
                if (shouldMintAndUpload)
                {
                    MintAndUploadNFT();
                }
            }
        });
    }

    private async void MintAndUploadNFT()
    {
        await MintAndUploadNFTAsync();
    }

    private async UniTask<bool> PackNFT(NftDetails nftdata, Dictionary<string, object> nftObjectData)
    {
        bool doesntHaveErrors = false;

        // Only "IGA.Weapons" is handled; every other primary type returns false without uploading.
        if (nftdata.IGASelectedPrimaryType.IGA_ID.ToString() == "IGA.Weapons")
        {
            doesntHaveErrors = await weapon_Review.isWeapon(nftdata, nftObjectData, allIgaData);
            return doesntHaveErrors;
        }


        return doesntHaveErrors;
    }

    /// <summary>
    /// Strips editor-only components before packaging. DefaultModel is removed immediately and only
    /// on direct children, so grandchildren keep theirs.
    /// </summary>
    public void CheckIfTheresScriptsToRemove(ref GameObject rawNftObject)
    {
        if(rawNftObject == null)
        {
            return;
        }

        var assetData = rawNftObject.GetComponentsInChildren<AssetData>().ToArray();

        foreach (var a in assetData)
        {
            Destroy(a);
        }


        var puppet = rawNftObject.GetComponentsInChildren<PistolPuppet>().ToArray();
        foreach (var p in puppet)
        {
            Destroy(p);
        }

        var Defaultdata = rawNftObject.GetComponentsInChildren<DefaultData>().ToArray();
        foreach (var d in Defaultdata)
        {
            Destroy(d);
        }

        foreach (Transform t in rawNftObject.transform)
        {
            if (t.GetComponent<DefaultModel>() != null) {
                DestroyImmediate(t.GetComponent<DefaultModel>());
            }
        }

    }
    /// <summary>
    /// Builds the asset from nftData.NftObject, attaches metadata, and sends it with the thumbnail
    /// and copy count; returns true only when the client returns a non-null result.
    /// </summary>
    public async UniTask<bool> UploadNFT(NftDetails nftData,AssetData assetData) {


        var nftFactory = new NftFactory();

        var nftAsset = nftFactory.CreateAssetFromGameObject(nftData.NftObject);
        nftAsset.Asset.Name = nftData.Name;
        nftAsset.Asset.Type = nftData.IGASelectedSecondaryType.IGA_ID;
        assetData.AttachedAssetObject = nftAsset;
        

        assetData.StoreData("description", nftData.Description);
        assetData.StoreData("sensitiveContent", nftData.SensitiveContent);
        assetData.StoreData("styleTags", nftData.StyleTags);
        assetData.StoreData("themeTags", nftData.ThemeTags);

        GarageWindow.SetLoading(true, "Uploading...");

        // The auth token is read from a streaming-assets file on every upload; a missing file,
        // like any other throw on the way, counts as a failed upload.
        NftDetail uploadedNFT = null;
        try
        {
            var rawAuthToken = await File.ReadAllTextAsync(
                Path.Combine(Application.streamingAssetsPath, "auth.txt")
            );

            // Uses the staging client type.
            var client = new QUDONFTClient(QUDONFTClient.EClientType.stage);

            uploadedNFT = await client.CreateUserNftAsync(
                LoginController.instance.getCurrentTalderenUser().Username,
                nftData.Name,
                nftFactory.GetAssetBytes(nftAsset.Asset),
                thumbnailPreview.getNFT_Thumbnail(),
                (int)paymentController.AssetCopiesValueSave,
                rawAuthToken,
                Application.version
            );
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        
        var uploadSuccess = uploadedNFT is not null;

        if (uploadSuccess)
        {
            Debug.Log("IGA uploaded and waiting for confirmation!\n" + JsonConvert.SerializeObject(uploadedNFT));
        }
        
        GarageWindow.SetLoading(false);
        GarageWindow.AddMessage(new GarageWindow.DisplayMessage
        {
            MessageType = uploadSuccess
                ? GarageWindow.DisplayMessageType.INFO
                : GarageWindow.DisplayMessageType.ERROR,
            Title = "Upload " + (uploadSuccess ? "Successfull" : "Unsuccessfull"),
            Subtitle = uploadSuccess
                ? "Your TALDEREN IGA has been successfully uploaded. It will be minted once it has passed the review process."
                : "Your TALDEREN IGA could not be uploaded and/or minted. Please review your TALDEREN NFT and contact TALDEREN's support at helpdesk@vendor.example if this issue persists.",
            PositiveMessage = uploadSuccess
                ? "Ok"
                : "Retry",
            NegativeMessage = uploadSuccess
                ? null
                : "Review NFT",
            OnConfirmedAction = (positive) =>
            {
                // Retry reruns the whole pack-and-upload path; the negative button only closes the
                // dialog.
                if (uploadSuccess)
                {
                    guideController.AddScriptInGuideModels();
                }
                else
                {
                    if (positive)
                    {
                        MintAndUploadNFT();
                    }
                }
            }
        });

        return uploadSuccess;
    }

    async UniTask<bool> MintAndUploadNFTAsync()
    {
        NftDetails nftdata = GarageStorageData.Instance.GetCurrentNFT();
        Dictionary<string, object> nftObjectData = GarageManager.NftObjectData;

        // Re-reads the packaged object from storage so the upload uses the object saved at
        // validation time.
        nftdata.NftObject = GarageStorageData.Instance.GetNftObjectReference();
        Debug.Log("When MINT CLICK review = "+ nftdata.NftObject?.ToString());

        return await PackNFT(nftdata, nftObjectData);
    }


    /// <summary>
    /// Returns null for an empty path, a missing file, or a failed load. Type is picked by
    /// extension, case-sensitive, so ".MP3" falls to UNKNOWN.
    /// </summary>
    public async UniTask<AudioClip> RetrieveAudioClipFromPathAsync(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            return null;
        }
        else
        {
            if(File.Exists(filePath))
            {
                var audioType = AudioType.UNKNOWN;

                if (filePath.EndsWith(".mp3"))
                    audioType = AudioType.MPEG;
                else if (filePath.EndsWith(".ogg"))
                    audioType = AudioType.OGGVORBIS;
                else if (filePath.EndsWith(".wav"))
                    audioType = AudioType.WAV;

                UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + filePath, audioType);
                try
                {
                    await www.SendWebRequest();
                }
                catch (UnityWebRequestException)
                {
                    // The failed result is checked below.
                }

                if (www.result==UnityWebRequest.Result.Success)
                {
                    var retryClip = DownloadHandlerAudioClip.GetContent(www);
                    // A fresh GUID name keeps clips loaded from the same path distinct.
                    retryClip.name = System.Guid.NewGuid().ToString();

                    return retryClip;
                }
                else Debug.LogError("Couldn't retrieve the audio clip from '" + filePath + "'");
            }
        }
        return null;

    }

    /// <summary>
    /// Returns default(T) for null or empty maps, missing keys, or a value of the wrong type,
    /// logging the last case instead of throwing.
    /// </summary>
    public T ComponentOrNull<T>(IDictionary<string, object> objectList, string keyName)
    {
        if (objectList == null || objectList.Count == 0)
        {
            return default(T);
        }
        if (!objectList.ContainsKey(keyName))
        {
            return default(T);
        }

        try
        {
            if (objectList[keyName] is T cast)
            {
                Debug.Log($"Get component for keyname {keyName} || component : {cast} ");
                return cast;
            }
            else
            {
                Debug.LogError(
                    $"Invalid type casting for '{keyName}', wanted '{typeof(T).Name}' but object is '{objectList[keyName].GetType().Name}'");
            }
        }
        catch (Exception exception)
        {
            Debug.LogError($"Can't get type '{typeof(T).Name}' from object named '{keyName}'");
            Debug.LogException(exception);
        }

        return default(T);
    }

    public void ResetUI()
    {
        propertiesHandler.ResetUI();
        pricePVP.text = "";
        NftDetails nftdata = GarageStorageData.Instance.GetCurrentNFT();
        nftdata.PropertiesAndPoints = null;
        nftdata.SensitiveContent = null;
        nftdata.PropertyValues = null;
        nftdata.TotalPoints = 0;
    }
    public override void ResetScreen()
    {
        base.ResetScreen();
        propertiesHandler.ResetUI();
        pricePVP.text = "";
        NftDetails nftdata = GarageStorageData.Instance.GetCurrentNFT();
        nftdata.PropertiesAndPoints = null;
        nftdata.SensitiveContent = null;
        nftdata.PropertyValues = null;
        nftdata.TotalPoints = 0;
    }
}
