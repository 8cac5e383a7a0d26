/*
 * Runs the preferences panel with three settings: a coach-mark switch, a grid size field and a
 * window resolution dropdown. Awake builds the resolution list from the screen's modes and applies
 * the saved one. OnEnable refreshes the coach-mark and grid displays each time the panel opens,
 * and Start snapshots the current values and wires the handlers. The handlers write into the
 * garage data, which OnDisable saves through StorageManager. ExitPreferenceMenu either rolls the
 * three values back to the snapshot or makes them the new snapshot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using FenveNix.UI;

public class PreferenceController : MonoBehaviour
{
    [Header("Gameobjects")] 
    [SerializeField]
    private Toggle coachMarkToogle;
    [SerializeField]
    private TMP_InputField textMeshInput;
    [SerializeField]
    private FenveNix.UI.Dropdown windowSizeDropdown;
    [SerializeField]
    private Material gridMaterial;

    [Header("Scripts")]
    [SerializeField]
    private CoachMarkController coachMarkController;
    [SerializeField]
    private MenuController menuController;

    [Header("Resolutions")]
    [SerializeField]
    private List<Vector2Int> GarageSupportedResolutions;
    [SerializeField]
    private List<string> GarageResolutions;
    /// <summary>
    /// Filled in step with GarageResolutions, so dropdown index i selects ListResGarage[i].
    /// </summary>
    [SerializeField]
    private List<Resolution> ListResGarage = new List<Resolution>();
  
    [Header("Values")]
    public bool coachMarkState;
    public float gridSizeValue;
    public Resolution currentResolution;
    /// <summary>
    /// The _LastState fields hold the values from the last confirmed exit, or from Start, for
    /// ExitPreferenceMenu to restore on reset.
    /// </summary>
    public bool coachMarkState_LastState;
    public float gridSizeValue_LastState;
    public Resolution currentResolution_LastState;

    private void OnEnable()
    {
        coachMarkState = coachMarkController.disableAllCoachMarks;
        coachMarkToogle.isOn = coachMarkState;
        
        if (GridController.Instance != null)
        {
            gridSizeValue = GridController.Instance.CurrentGridScaleValue();
        }
        textMeshInput.text = gridSizeValue.ToString();
    }

    /// <summary>
    /// Unity calls Awake before OnEnable and Start, so ListResGarage is filled before any lookup by
    /// index. If no listed mode matches the saved resolution, the index is -1 and the window stays
    /// as it is.
    /// </summary>
    private void Awake()
    {
        // Setup resolutions
        setResolutionValues();
        SwitchResolution(GetCurrentResolutionIndex());
    }

    private void OnDisable()
    {
        StorageManager.SaveGarageInformation();
    }
    
    private void Start()
    {
        // Set before SwitchResolution is attached below, so this selection does not go through
        // that handler.
        setDropdownValue(GetCurrentResolutionIndex());
        
        // Start runs after the first OnEnable, so the stored grid size replaces the value just
        // read from GridController.
        gridSizeValue = StorageManager.GetGarageData().editorSettings.GridSize;
        textMeshInput.text = gridSizeValue.ToString();
        
        currentResolution_LastState = currentResolution;
        coachMarkState_LastState = coachMarkState;
        gridSizeValue_LastState = gridSizeValue;
        
        // Listeners added from code are cleared first, so each handler is registered once and
        // fires once per change.
        coachMarkToogle.onValueChanged.RemoveAllListeners();
        coachMarkToogle.onValueChanged.AddListener(SwitchCoachMarkState);

        textMeshInput.onEndEdit.RemoveAllListeners();
        textMeshInput.onEndEdit.AddListener(UpdateGridSizeValue);

        windowSizeDropdown.onValueChanged.RemoveAllListeners();
        windowSizeDropdown.onValueChanged.AddListener(SwitchResolution);
    }

    public void ExitPreferenceMenu(bool reset)
    {
        // Resetting replays the snapshot through the normal handlers, so the window, the
        // coach-mark flag, the grid and the garage data all return to the confirmed values.
        if (reset)
        {
            SwitchResolution(GetResIndex(currentResolution_LastState));
            SwitchCoachMarkState(coachMarkState_LastState);
            UpdateGridSizeValue(gridSizeValue_LastState.ToString());
        }
        else
        {
            // Coach marks are set anew (all shown again, or all hidden) only when their switch changed.
            if (coachMarkState != coachMarkState_LastState)
            {
                coachMarkController.DisableAllCoachMarks();
            }
            coachMarkState_LastState = coachMarkState;
            currentResolution_LastState = currentResolution;
            gridSizeValue_LastState = gridSizeValue;
        }
        
        menuController.ExitPreferences();
    }

    public void SwitchCoachMarkState(bool state)
    {
        coachMarkState = state;
        coachMarkController.disableAllCoachMarks = coachMarkState;
    }

    /// <summary>
    /// Input that fails to parse is replaced by the grid's current scale (the last value while no editor is open); parsed values are clamped
    /// to 1..20, e.g. "0.5" becomes 1 and "35" becomes 20.
    /// </summary>
    public void UpdateGridSizeValue(string value)
    {
        // TryParse here uses the current culture, unlike the invariant parsing of property
        // defaults.
        if(float.TryParse(value,out float result))
        {
            if (result < 1f)
            {
                result = 1f;
            }

            if (result > 20f)
            {
                result = 20f;
            }
            
            // Without a GridController the clamped value is still shown and stored in the garage
            // data.
            if (GridController.Instance != null)
            {
                GridController.Instance.setGridValue(result);
            }
            
            textMeshInput.text = result.ToString();
            
            gridSizeValue = result;
            StorageManager.GetGarageData().editorSettings.GridSize = result;
        }
        else
        {
            textMeshInput.text = (GridController.Instance != null ? GridController.Instance.CurrentGridScaleValue() : gridSizeValue).ToString();
        }
    }
    
    private void setDropdownValue(int index)
    {
        Debug.Log(index);
        windowSizeDropdown.value = index;
    }

    private void setResolutionValues()
    {
        // Each filtered mode appends one label and one Resolution, keeping both lists aligned with
        // the dropdown's options.
        windowSizeDropdown.ClearOptions();
        foreach (Resolution res in GetFilteredResolutions())
        {
            GarageResolutions.Add(GetResolutionRatio(res));
            ListResGarage.Add(res);
        }
        windowSizeDropdown.AddOptions(GarageResolutions);
    }

    public void SwitchResolution(int index)
    {
        // -1 is GetResIndex's no-match result; returning leaves the window and the saved settings
        // unchanged.
        if(index == -1)
        {
            return;
        }
            
        currentResolution = ListResGarage[index];
        // Always windowed, at the chosen mode's size and refresh rate.
        Screen.SetResolution(currentResolution.width, currentResolution.height, FullScreenMode.Windowed, currentResolution.refreshRate);
        
        StorageManager.GetGarageData().editorSettings.SavedResolution = new Vector2Int(currentResolution.width, currentResolution.height);
        StorageManager.GetGarageData().editorSettings.RefreshRate = currentResolution.refreshRate;
        
    }

    public int GetCurrentResolutionIndex()
    {
        // The screen's current mode is used only when there is no garage data at all.
        var savedResolution = new Resolution();
        
        if (StorageManager.GetGarageData() != null)
        {
            savedResolution.width = StorageManager.GetGarageData().editorSettings.SavedResolution.x;
            savedResolution.height = StorageManager.GetGarageData().editorSettings.SavedResolution.y;
            savedResolution.refreshRate = (int)StorageManager.GetGarageData().editorSettings.RefreshRate;
        }
        else
        {
            savedResolution = Screen.currentResolution;
        }

        // currentResolution becomes the listed mode with the same size and refresh rate, or a
        // default Resolution when none matches.
        currentResolution = GetResolution(new Vector2Int(savedResolution.width, savedResolution.height), savedResolution.refreshRate);
        return GetResIndex(savedResolution);
    }

    private Resolution GetResolution(Vector2Int values, float Refresh)
    {
        foreach (Resolution res in ListResGarage)
        {
            if (res.width == values.x && res.height == values.y && res.refreshRate == Refresh)
            {
                return res;
            }
        }
        return default;
    }
    
    private int GetResIndex(Resolution res)
    {
        Resolution def = new Resolution();
        def.width = res.width;
        def.height = res.height;

        // GetFilteredResolutions keeps one refresh rate per size. A saved 1920x1080 at any rate
        // other than the one kept for that size therefore finds no entry and yields -1.
        if (ListResGarage.Contains(res))
        {
            currentResolution = ListResGarage.FirstOrDefault(value =>
                value.width == res.width && value.height == res.height && value.refreshRate == res.refreshRate);
            return ListResGarage.IndexOf(currentResolution);
        }
        return -1;
    }

    public static string GetResolutionRatio(Resolution resolution)
    {
        int width = resolution.width;
        int height = resolution.height;
        float ratio = (float)width / height;
        
        // Mathf.Approximately needs a near-exact ratio. At 60 Hz, 1920x1080 gives "1920x1080
        // (16:9) 60Hz", while 1366x768 (about 1.7786 against 1.7778) falls through to "1366x768
        // 60Hz".
        if (Mathf.Approximately(ratio, 16f / 9f))
        {
            return $"{width}x{height} (16:9)" + " " + resolution.refreshRate.ToString() + "Hz"; // FullHD 16:9
        }
        if (Mathf.Approximately(ratio, 4f / 3f))
        {
            return $"{width}x{height} (4:3)" + " " + resolution.refreshRate.ToString() + "Hz"; // 4:3
        }
        
        return $"{width}x{height}" + " " + resolution.refreshRate.ToString() + "Hz"; // Fallback
    }

    private List<Resolution> GetFilteredResolutions()
    {
        Resolution[] all = Screen.resolutions;

        Dictionary<string, Resolution> unique = new Dictionary<string, Resolution>();
        foreach (var res in all)
        {
            // Keyed by size alone, so only the first mode listed for each width and height is
            // kept, and its other refresh rates are dropped.
            string key = res.width + "x" + res.height;
            if (!unique.ContainsKey(key))
            {
                unique[key] = res;
            }
        }
        return unique.Values.ToList();
    }

  
}
