using UnityEngine;

/// <summary>
/// The editor's ground grid: it can be shown or hidden and scaled to the size set in the preferences.
/// </summary>
public class GridController : MonoBehaviour
{
    public static GridController Instance { get; private set; }

    [SerializeField] private GameObject grid;

    private void Awake()
    {
        Instance = this;
        if (grid == null)
        {
            grid = gameObject;
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public float CurrentGridScaleValue()
    {
        return grid.transform.localScale.x;
    }

    public void setGridValue(float value)
    {
        grid.transform.localScale = new Vector3(value, 1f, value);
    }

    /// <summary>
    /// Flips the grid's visibility and returns the new state.
    /// </summary>
    public bool ShowHideGrid()
    {
        grid.SetActive(!grid.activeSelf);
        return grid.activeSelf;
    }
}
