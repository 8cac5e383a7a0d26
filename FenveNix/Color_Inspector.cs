/*
 * Inspector section that shows and edits the colour of the selected model's MeshRenderer material
 * through a colour picker. Picker changes preview directly on the material. Submit records an
 * undoable ColorCommand through CommandManager, and cancel restores the swatch colour, which holds
 * the last applied colour.
 */
using UnityEngine;
using UnityEngine.UI;
using TS.ColorPicker;

public class Color_Inspector : InspectorBase
{
    [SerializeField] ColorPicker colorPicker;
    [SerializeField] Button pickButton;

    [SerializeField] Image colorImage;

    public Material currentMaterial;
    public Color currentColor;
    public Color saveLastColor;
    void Start()
    {
        // Clearing first keeps the pick button from opening the picker twice if listeners were
        // also added in the scene.
        pickButton.onClick.RemoveAllListeners();
        pickButton.onClick.AddListener(OpenColorPicker);
        colorPicker.OnChanged.AddListener(ColorPicker_OnChanged);
        colorPicker.OnSubmit.AddListener(ColorPicker_OnSubmit);
        colorPicker.OnCancel.AddListener(ColorPicker_OnCancel);
    }

    public override void OnModelChange(GameObject currentModel)
    {
        base.OnModelChange(currentModel);
        ExtractMaterial(currentModel);
    }

    public override bool CanOpen(GameObject currentModel)
    {
        if (currentModel.GetComponent<MeshRenderer>() != null)
        {
            // Renderer.material returns this renderer's own material instance and creates one on
            // first access, so inspecting a model detaches it from any shared material.
            if (currentModel.GetComponent<MeshRenderer>().material != null)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public override void OnHideInspector()
    {
        base.OnHideInspector();
        colorImage.color = Color.white;
        currentMaterial = null;
        currentColor = Color.white;
        saveLastColor = Color.white;
    }

    public void ExtractMaterial(GameObject currentModel)
    {
        currentMaterial = currentModel.GetComponent<MeshRenderer>().material;
        if (currentMaterial != null)
        {
        currentColor = currentMaterial.color;
        colorImage.color = currentColor;
        saveLastColor = currentColor;
        }
    }

    public void ApplyNewColor(Color newColor)
    {
        // The swatch still shows the previous colour at this point, so it is captured as the undo
        // value before being overwritten. For example, with a red swatch and blue submitted, the
        // command gets blue as new and red as old.
        saveLastColor = colorImage.color;
        colorImage.color = newColor;
        currentColor = newColor;
        ColorCommand Command = new ColorCommand();
        Command.InitializeCommand(currentColor, saveLastColor,this);
        CommandManager.SavedExecutedCommand(Command);
    }

    /// <summary>
    /// Sets the colour on the material the command was made for; the swatch follows only while
    /// that material is the one inspected.
    /// </summary>
    public void ColorCommand(Material material, Color newColor)
    {
        material.color = newColor;
        if (material == currentMaterial)
            colorImage.color = newColor;
    }

    public void OpenColorPicker()
    {
        if(currentMaterial != null)
        colorPicker.Open(currentColor);
    }

    /// <summary>
    /// Preview only; nothing is recorded until submit, and cancel restores the applied colour.
    /// </summary>
    private void ColorPicker_OnChanged( Color color )
    {
        currentMaterial.color = color;
    }
    private void ColorPicker_OnSubmit( Color color )
    {
        ApplyNewColor(color);
        // Holds the inspector open against a close request until InspectorElement's Update
        // recomputes the flag on the next frame.
        fatherElement.cantClose = true;
    }
    private void ColorPicker_OnCancel()
    {
        currentMaterial.color = colorImage.color;
    }

}
