using UnityEngine;

/// <summary>
/// What the garage flow is building: the current item's details, the packaged object made from it,
/// and the editor's content root, which is kept here because it cannot be found once deactivated.
/// </summary>
public class GarageStorageData
{
    private static GarageStorageData _instance;
    public static GarageStorageData Instance => _instance ??= new GarageStorageData();

    private NftDetails _currentNft;
    private GameObject _nftObjectReference;
    private GameObject _editorContent;

    /// <summary>
    /// Starts a new item: fresh details and no packaged object yet.
    /// </summary>
    public void InitializeGarageData()
    {
        _currentNft = new NftDetails();
        _nftObjectReference = null;
    }

    /// <summary>
    /// Null until a flow has started.
    /// </summary>
    public NftDetails GetCurrentNFT()
    {
        return _currentNft;
    }

    public GameObject GetEditorContentGameObject()
    {
        return _editorContent;
    }

    public void SetEditorContentGameObject(GameObject editorContent)
    {
        _editorContent = editorContent;
    }

    public void SetNftModelReference(GameObject nftObject)
    {
        _nftObjectReference = nftObject;
    }

    public GameObject GetNftObjectReference()
    {
        return _nftObjectReference;
    }
}
