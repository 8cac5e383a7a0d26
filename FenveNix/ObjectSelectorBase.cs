/*
 * Base class for one selector row. It holds the chosen object with its display name, path, data id
 * and object type. Its button clicks go to an overridable handler that subclasses fill in.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using ScriptableObjects;

public class ObjectSelectorBase : MonoBehaviour
{

    private enum ObjectSelectorType { ModelSelector, FilePickerSelector }

    [SerializeField] public TextMeshProUGUI Title;
    [SerializeField] public TextMeshProUGUI selectedNameTXT;
    [SerializeField] private Button SelectorButton;

    [HideInInspector] public object selectedObject = null;
    public string typeName;
    public string selectedName;
    public string selectedPath;
    public string dataId;
    public bool isSelected;

    [HideInInspector] public NftObjectDetails.NftObjectType type;

    /// <summary>
    /// Listeners are cleared first so that calling Initialize more than once does not stack
    /// duplicate click handlers on the button.
    /// </summary>
    public virtual void Initialize(string whatToSelect)
    {
        SelectorButton.onClick.RemoveAllListeners();
        SelectorButton.onClick.AddListener(ButtonFuncionality);
    }

    public virtual void ButtonFuncionality()
    { }
}
