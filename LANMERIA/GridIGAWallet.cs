/*
 * Builds a grid of UI elements for the active user's asset wallet and keeps it filtered and
 * sorted. Loading fetches the wallet data, creates one element per valid asset (a normal prefab if
 * the compatibility checker accepts it, otherwise a blocked one), and then applies the filter
 * system's filter and sort specifications. Filtering only hides elements, while sorting reorders
 * both the element list and the sibling order in the hierarchy. A refresh destroys every element,
 * drops imported assets from the wallet and reloads. Opening the tab refreshes when the active
 * session has changed, and closing the tab or disabling the component pushes wallet data back.
 */
using System;
using System.Threading.Tasks;
using LANMERIA;
using LANMERIA.Data;
using LANMERIA.Events;
using LANMERIA.UnityObjects.UI;
using LANMERIA.Users;
using UnityEngine;
using UnityEngine.UI;

public class GridIGAWallet : MonoBehaviour
{
    [Header("Grid Elements")]
    [SerializeField] private RectTransform parentContent;
    /// <summary>
    /// Used for assets the compatibility checker accepts; blockedPrefab is used for all others.
    /// </summary>
    [SerializeField] private IGAElement prefabIGAElement;
    [SerializeField] private IGAElement blockedPrefab;
    [SerializeField] private GameObject LoadingArea;
    
    
    [Header("Buttons")]
    [SerializeField] private Button refreshButton;
    
    [Header("Settings")]
    [Tooltip("By default we load the list with Assets, but this can be use to load specific Assets")]
    [SerializeField]private bool LoadOnStart = true;
    
    [Header("Dependencies")]
    [SerializeField] private IGAFilterSystem _filterSystem;

    
    private IGAWalletHandler _walletHandler;
    /// <summary>
    /// After ApplySorting this list's order matches the sibling order under the parent, and hidden
    /// elements stay in it.
    /// </summary>
    private readonly System.Collections.Generic.List<IGAElement> _elements = new System.Collections.Generic.List<IGAElement>();
    /// <summary>
    /// Session the grid was last built for; OnTabOpened compares it with the active session to
    /// detect a user switch.
    /// </summary>
    private TALDERENUser _currUser;
    
    private void Awake()
    {
        // OnEnable and OnDisable use the handler and its tab without a null check, so this
        // component must sit under an IGAWalletHandler.
        _walletHandler = GetComponentInParent<IGAWalletHandler>();

        if (_filterSystem == null)
            _filterSystem = this.FindDependency<IGAFilterSystem>();

        if (refreshButton == null)
        {
            TALDERENUtils.PrintWarning("The refresh button is not assigned! The refresh functionality will not work!", null, "[TALDEREN UI]");
        }
    }

    private void Start()
    {
        if (LoadOnStart)
        {
            // LoadUserIGA is not awaited, so Start returns before any element exists; the loading
            // area is hidden at the end of that method.
            LoadingArea.SetActive(true);
            LoadUserIGA();
        }

        if (_filterSystem != null)
            return;
        
        // Looked up again in Start in case it was not found in Awake.
        _filterSystem = this.FindDependency<IGAFilterSystem>();
    }
    
    private void OnEnable()
    {
        if (_filterSystem != null)
            _filterSystem.OnFiltersChanged += ApplyFiltersAndSorting;
        if (refreshButton != null)
            refreshButton.onClick.AddListener(RefreshWallet);
        _walletHandler.GetTab().OnOpenTab += OnTabOpened;
        _walletHandler.GetTab().OnCloseTab += OnTabClosed;
    }

    private async void LoadUserIGA()
    {
        _currUser = TALDEREN.GetActiveUserSession();
        
        if (_currUser == null)
        {
            TALDERENUtils.PrintWarning("No user is logged-in/active!", null, "[TALDEREN UI]");
            return;
        }

        // Wallet data is fetched first; if nothing is then loaded, LoadAssets is called as a
        // second attempt.
        await _currUser.AssetWallet.FetchAssetWalletData();

        var data = _currUser.AssetWallet.GetLoadedAssets();

        if (data.Count <= 0)
        { 
            data = await _currUser.AssetWallet.LoadAssets();
        }

        // Counts only valid assets, so with 5 assets of which 1 is invalid the counter events
        // carry 1, 2, 3 and 4.
        int igaCounter = 0;
        
        for (int i = 0; i < data.Count; i++)
        {
            if (!data[i].IsValid())
                continue;

            // Awaited one by one, so elements are created in data order and each counter event
            // follows its element.
            await SetupListElement(_currUser, data[i]);
            UIEventManager.TriggerEvent(new IncreaseIGACounterEvent(++igaCounter));

        }

        if (LoadingArea)
            LoadingArea.SetActive(false);
        
        // Runs once after all elements exist, so new elements get their visibility and position
        // from the current filters.
        ApplyFiltersAndSorting();
    }

    private void RefreshWallet()
    {
        TALDERENUser currUser = _currUser;

        foreach (IGAElement element in _elements)
        {
            // Imported assets are removed from the wallet before their element is destroyed, so
            // the reload rebuilds them from wallet data.
            if(currUser != null && element.GetData().IsImported)
                currUser.AssetWallet.RemoveImportedAsset(element.GetData());
            
            Destroy(element.gameObject);
        }

        _elements.Clear();
        // Resets the counter before LoadUserIGA counts up again from 1.
        UIEventManager.TriggerEvent(new RefreshIGACounter());
        
        LoadingArea.SetActive(true);
        LoadUserIGA();
    }

    private async Task SetupListElement(TALDERENUser currUser, IGAData igaData)
    { 
        IGAElement newNftElement;
        // This check decides both the prefab and the isBlocked flag.
        if (_walletHandler.GetCompatibilityChecker().IsCompatible(igaData))
        {
            newNftElement = Instantiate(prefabIGAElement, parentContent);
            newNftElement.isBlocked = false;
        }
        else
        {
            newNftElement = Instantiate(blockedPrefab, parentContent);
            newNftElement.isBlocked = true;
        }

        newNftElement.SetupElement(igaData.Name, await GetNFTImageAsync(igaData), ref igaData);
        
        // Only unblocked assets are forced into the imported state; a blocked element never shows
        // as imported.
        if (!newNftElement.isBlocked && igaData.IsImported)
        {   
            newNftElement.ForceImport(true);
        }
        
        _elements.Add(newNftElement);
    }

    private void ApplyFiltersAndSorting()
    {
        var filterSpecification = _filterSystem.BuildFilterSpecification();
        var sortingSpecifications = _filterSystem.BuildSortingSpecification();

        // Apply filtering and sorting
        ApplyFilters(filterSpecification);
        ApplySorting(sortingSpecifications);
    }

    /// <summary>
    /// A failing element is deactivated, not removed, so a later filter change can show it again.
    /// </summary>
    public void ApplyFilters(ISpecificationFilter<IGAData> specification)
    {
        foreach (IGAElement element in _elements)
        {
            bool isSatisfied = specification.IsSatisfiedBy(element.GetData());
            element.gameObject.SetActive(isSatisfied);
        }
    }

    /// <summary>
    /// Comparers act as tie-breakers in order: the first non-zero result wins, so with [rarity,
    /// name] two items of equal rarity are ordered by name. List.Sort is unstable, so items equal
    /// under every comparer may swap places.
    /// </summary>
    public void ApplySorting(System.Collections.Generic.List<ISortingSpecification<IGAData>> comparers)
    {
        // Sort the elements list
        _elements.Sort((a, b) =>
        {
            // Compare using each comparer until a non-zero result is found
            foreach (var comparer in comparers)
            {
                int result = comparer.Compare(a.GetData(), b.GetData());
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        });

        // Update the visual hierarchy based on the sorted order
        for (int i = 0; i < _elements.Count; i++)
        {
            // The sibling index drives the layout order, so this makes the visible order follow
            // the sorted list.
            _elements[i].transform.SetSiblingIndex(i);
        }
    }
    
    private async Task<Sprite> GetNFTImageAsync(IGAData igaData)
    { 
        // An invalid asset gives a null sprite instead of requesting its image.
        if (!igaData.IsValid())
        {
            TALDERENUtils.PrintWarning("NFT data used to Get the NFT Image is not valid", null, "[TALDEREN UI]");
            return null;
        }
        
        Texture2D tex = await igaData.GetImage();
        // The sprite covers the whole texture with its pivot at the bottom-left corner.
        return Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero);
    }

    private void OnTabOpened()
    {
        // Refreshes only when a grid was built and the active session is now a different user.
        if (_currUser != null && _currUser != TALDEREN.GetActiveUserSession())
        {
            RefreshWallet();
        }
    }
    
    private async void OnTabClosed()
    {
        if (_currUser == null)
            return;

        await _currUser.AssetWallet.UpdateAssetWalletData();
    }
    
    private async void OnDisable()
    {
        if (_filterSystem != null)
            _filterSystem.OnFiltersChanged -= ApplyFiltersAndSorting;
        if (refreshButton != null)
            refreshButton.onClick.RemoveListener(RefreshWallet);
        _walletHandler.GetTab().OnOpenTab -= OnTabOpened;
        _walletHandler.GetTab().OnCloseTab -= OnTabClosed;

        if (_currUser == null)
            return;

        // OnDisable is async void, so this update runs on after disabling has already returned.
        await _currUser.AssetWallet.UpdateAssetWalletData();
    }
}
