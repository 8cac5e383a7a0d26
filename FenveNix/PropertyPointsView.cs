/*
 * Lets the user spend points on IGA property cards held by proprietiesManager and choose tags and
 * sensitive-content flags for the current NFT. The total is recomputed whenever GarageManager's
 * UpdatePropertiesScreenPoints event fires; OnEnable adds that listener and OnDisable removes
 * every listener on the event, not only this one. Show builds the tag lists and cards for the
 * NFT's secondary IGA type and fires the event. LoadContent fills the cards from Save_Load data
 * once, until a reset clears alreadyLoaded. ValidateView checks login, point limit and tags before
 * copying the screen's values onto the current NFT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveNix.UI;
using LANMERIA;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using TMPro;

public class PropertyPointsView : ValidatableView
{
    public Image headerPoints;
    public TMP_Text totalPoints;
    public Slider totalPointsSlider;
    public GameObject HeaderSlider;
    public DetailedPointsCard detailedPointsCard;
    public GameObject cardSliceTemplate;
    public Transform pointCardsRoot;
    private List<GameObject> _createdCardRows;
    /// <summary>
    /// Iterated by ValidateView; starts empty in Initialize.
    /// </summary>
    public List<DetailedPointsCard> _createdPointCards;
    /// <summary>
    /// Copied into a new dictionary on the current NFT during validation.
    /// </summary>
    public Dictionary<string, int> _propertiesAndPoints; 
    public List<(Toggle, TMP_Text)> _createdSensitiveContentToggles;
    /// <summary>
    /// Inspector asset used for the header colours and the slider position; the point limit in
    /// ValidateView comes from the Resources copy below instead.
    /// </summary>
    [SerializeField] private PropertiesSettings settings;

    /// <summary>
    /// Loaded from Resources in Initialize; it is null if the asset is missing, which only logs an
    /// error.
    /// </summary>
    private PropertiesSettings PropertiesSettings;
    private const int _maxNumberPerRow = 4;

    [SerializeField] public TagsManager tagsManager;
    [SerializeField] public SensitiveContentManager sensitiveManager;
    [SerializeField] public ProprietiesManager proprietiesManager;

    /// <summary>
    /// Cached total from the last event; ValidateView reads this cached value rather than
    /// recomputing it.
    /// </summary>
    public float _totalPoints = 0;
    /// <summary>
    /// Makes saved properties load only once; ResetUI and ResetScreen clear it.
    /// </summary>
    private bool alreadyLoaded = false;

    private void OnEnable()
    {
        GarageManager.instance.UpdatePropertiesScreenPoints.AddListener(() =>
        {
            _totalPoints = CalculatePoints();
            // The "000" format pads and rounds, so 7.4 shows "007" and 42.6 shows "043".
            totalPoints.text = _totalPoints.ToString("000");
            totalPointsSlider.value = _totalPoints;
            headerPoints.color = setPointsColor(_totalPoints);
            // Only the right offset changes, set to the negative of the computed position; the
            // vertical offset is kept.
            HeaderSlider.GetComponent<RectTransform>().offsetMax = new Vector2(-getHeaderSliderPosition(_totalPoints),
                HeaderSlider.GetComponent<RectTransform>().offsetMax.y);
        });
    }

    private void OnDisable()
    {
        GarageManager.instance.UpdatePropertiesScreenPoints.RemoveAllListeners();
    }
    
    public float CalculatePoints()
    {
        // Sums every card's current points across all big cards; a negative sum is clamped to 0,
        // so cards worth 10 and -25 give 0 rather than -15.
        float totalPoints = 0;

        foreach (var bigCard in proprietiesManager.bigCards)
        {
            foreach (var card in bigCard.PropertiesCards)
            {
                totalPoints += card.GetCurrentPoints();
            }
        }

        if (totalPoints < 0)
        {
            totalPoints = 0;
        }
        
        Debug.Log("Total Points -> "+totalPoints);
       
        return totalPoints;
    }

    public override void Initialize()
    {
        base.Initialize();
        _propertiesAndPoints = new Dictionary<string, int>();
        _createdCardRows = new List<GameObject>();
        _createdPointCards = new List<DetailedPointsCard>();
        PropertiesSettings = Resources.Load<PropertiesSettings>("IGAPropertysSettings");
        if (!PropertiesSettings)
        {
            Debug.LogError("IGA Property Settings points resource not found!");
        }
        
        sensitiveManager.Initialize();
    }

    public override bool ValidateView(out string validationError, bool goBack = false, bool goFowardOnly = false)
    {
        // Login is checked before goBack, so even going back is blocked without an active session;
        // confirming the dialog opens the login window.
        if (LoginController.instance.getCurrentTalderenUser() == null || TALDEREN.GetActiveUserSession() == null)
        {
            validationError = string.Empty;
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
            {
                MessageType = GarageWindow.DisplayMessageType.ERROR,
                Title = "TALDEREN Login Required!",
                Subtitle = "To continue is required the TALDEREN login.Please login!",
                PositiveMessage = "OK, take me there!",
                OnConfirmedAction = (wantsToQuit) =>
                {
                    if (wantsToQuit)
                    {
                        LoginController.instance.OpenTALDERENLoginWindow();
                    }
                }
            });

            return false;
        }
        
        validationError = string.Empty;
        if (goBack)
        {
            Debug.Log("Go back -> Properties and Points");
            return true;
        }

        // A total equal to the limit passes: with a limit of 100, a total of 100 is accepted and
        // 101 is rejected.
        if (_totalPoints > PropertiesSettings.MaxAllowedPointsDefault)
        {
            validationError = "Total amount of points is higher than the limit " +
                              string.Format("({0}/{1})", _totalPoints, PropertiesSettings.MaxAllowedPointsDefault);

            GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
            {
                MessageType = GarageWindow.DisplayMessageType.ERROR,
                Title = "Limit Points",
                Subtitle = "Total amount of points is higher than the limit " +
                           string.Format("({0}/{1})", _totalPoints, PropertiesSettings.MaxAllowedPointsDefault),
                PositiveMessage = "Ok",
                OnConfirmedAction = (wantsToQuit) => { }
            });

            return false;
        }

        if (!tagsManager.VerifyIfTheresTags())
        {
            validationError = "Tags are not selected , please select at least one tag in on each type!";
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
            {
                MessageType = GarageWindow.DisplayMessageType.ERROR,
                Title = "Tags not selected",
                Subtitle = validationError,
                PositiveMessage = "Ok",
                OnConfirmedAction = (wantsToQuit) => { }
            });

            return false;
        }

        NftDetails currentNFT = GarageStorageData.Instance.GetCurrentNFT();

        currentNFT.SensitiveContent = sensitiveManager.GetMarkedSensitiveContentTags();
        // Copied so that later edits on this screen do not change the NFT's dictionary.
        currentNFT.PropertiesAndPoints = new Dictionary<string, int>(_propertiesAndPoints);

        currentNFT.TotalPoints = _totalPoints;
        currentNFT.StyleTags = tagsManager.StyleTags;
        currentNFT.ThemeTags = tagsManager.ThemeTags;

        Dictionary<string, Dictionary<string, object>> allPropertiesValues = new();
        
        foreach (var card in _createdPointCards)
        {
            card.GetDetailedValues().ToList()
                .ForEach(x => { allPropertiesValues.Add(x.Key, x.Value); });
        }

        // Property values are read from proprietiesManager's current cards.
        currentNFT.PropertyValues = GetDetailedPropertyPoint();

        return true;
    }

    public override void LoadContent()
    {
        base.LoadContent();
        GarageManager.instance.header.SetHeaderText("IGA Properties");
        // After the first load, later calls only set the header text; saved data is not applied
        // again.
        if (!alreadyLoaded)
        {
            var nft = GarageStorageData.Instance.GetCurrentNFT();
            LoadInformation();
        }
        else return;
    }

    public override void Show(Dictionary<string, object> args = null)
    {
        base.Show(args);
        GarageWindow.SetBackgroundState(true);
        GarageManager.instance.header.SetHeaderText("IGA Properties");
        HeaderComponent.instance.HeaderControllerState(HeaderComponent.HeaderState.isInGarageFlow);
        
        NftDetails currentNft = GarageStorageData.Instance.GetCurrentNFT();

        tagsManager.CreateTagLists();
        // Cards must exist before the event fires, because CalculatePoints reads them.
        proprietiesManager.InitializeProprieties(currentNft.IGASelectedSecondaryType.IGA_ID);

        GarageManager.instance.UpdatePropertiesScreenPoints.Invoke();
    }

    /// <summary>
    /// Checks run in order: a negative value gives yellow, exactly the maximum gives its own
    /// colour, above ExceededPointsNumber gives the exceeded colour, and the inclusive range down
    /// to AlmostFullPointsNumber gives the almost-full colour. With thresholds of 80 and 100 and a
    /// different maximum, 90 is almost full and 101 is exceeded. CalculatePoints clamps to 0, so
    /// the event never reaches the yellow case.
    /// </summary>
    private Color setPointsColor(float currentPoints)
    {
        if (currentPoints < 0)
        {
            return Color.yellow;
        }

        if (currentPoints == settings.MaxAllowedPointsDefault)
        {
            return settings.OnMaxPointColor;
        }

        if (currentPoints > settings.ExceededPointsNumber)
        {
            return settings.ExceededPointsColor;
        }

        if (currentPoints <= settings.ExceededPointsNumber && currentPoints >= settings.AlmostFullPointsNumber)
        {
            return settings.AlmostFullPointsColor;
        }

        return settings.DefaultColor;
    }
    /// <summary>
    /// Only an exact match with the maximum changes the UI colour.
    /// </summary>
    private Color setPointsUIColor(float currentPoints)
    {
        if (currentPoints == settings.MaxAllowedPointsDefault)
        {
            return settings.OnMaxPointUIColor;
        }

        return settings.DefaultUIColor;
    }

    /// <summary>
    /// Maps 0 to 100 points linearly from MimSliderPosition down to 0, and anything above 100 to 0;
    /// with MimSliderPosition at 200, 25 points give 200 - 200 * 0.25 = 150.
    /// </summary>
    private float getHeaderSliderPosition(float currentPoints)
    {
        if (currentPoints > 100)
        {
            return 0;
        }
        
        float position = settings.MimSliderPosition - settings.MimSliderPosition * (currentPoints / 100f);

        return position;
    }

    private void LoadInformation()
    {
        if (!alreadyLoaded)
        {
            LoadPropetiesPoints();
            LoadExplicitContent();
            tagsManager.LoadTags();
            alreadyLoaded = true;
            
        }
    }

    private void LoadExplicitContent()
    {
        sensitiveManager.LoadExplicitContent();
    }

    private void LoadPropetiesPoints()
    {
        foreach (var bigCard in proprietiesManager.bigCards)
        {
            foreach (PropritieCard card in bigCard.PropertiesCards)
            {
                // A save made before this step holds no properties: the cards keep their defaults.
                foreach (var property in Save_Load.instance.currentData.listOfProperties ?? new List<NftData.NFT_Property>())
                {
                    // Saved properties are matched by PropertieID; each match is converted to the
                    // type its card expects, and cards of any other type are left unchanged.
                    if (card.PropertieID == property.PropertieID)
                    {
                        var value = property.GetPropertieValue();

                        if (card is SliderCard slider)
                        {
                            slider.LoadCard(Convert.ToSingle(value));
                        }
                        else if (card is ToggleCard toggle)
                        {
                            toggle.LoadCard(Convert.ToBoolean(value));
                        }
                        else if (card is DropdownCard dropdown)
                        {
                            dropdown.LoadCard(value.ToString());
                        } else if (card is IncreaseCard increaseCard)
                        {
                            increaseCard.LoadCard(Convert.ToSingle(value));
                        }
                    }
                }
            }
        }
        
        // Fired after loading so that the total and the header reflect the restored values.
        GarageManager.instance.UpdatePropertiesScreenPoints.Invoke();
    }

    private Dictionary<string, object> GetDetailedPropertyPoint()
    {
        Dictionary<string, object> properties =
            proprietiesManager.GetPropertieValues();

        return properties;
    }

    
    /// <summary>
    /// Clearing alreadyLoaded lets the next LoadContent apply saved data again; unlike ResetScreen,
    /// this keeps the tags.
    /// </summary>
    public void ResetUI()
    {
        totalPointsSlider.value = 0;
        totalPoints.text = "000";
        sensitiveManager.ResetSensitiveContent();
        proprietiesManager.ClearProperties();
        // At zero points the right offset becomes -MimSliderPosition.
        HeaderSlider.GetComponent<RectTransform>().offsetMax = new Vector2(-getHeaderSliderPosition(0),
            HeaderSlider.GetComponent<RectTransform>().offsetMax.y);
        alreadyLoaded = false;
    }

    public override void ResetScreen()
    {
        base.ResetScreen();
        totalPointsSlider.value = 0;
        totalPoints.text = "000";
        sensitiveManager.ResetSensitiveContent();
        proprietiesManager.ClearProperties();
        HeaderSlider.GetComponent<RectTransform>().offsetMax = new Vector2(-getHeaderSliderPosition(0),
            HeaderSlider.GetComponent<RectTransform>().offsetMax.y);
        alreadyLoaded = false;
        tagsManager.ResetTags();
    }
}
