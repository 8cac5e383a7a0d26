/*
 * One entry in a model dropdown. It shows a model's name, and on click it writes that model into
 * the owning SelectorDropdown, then closes the list and hides the reference image. Pointer enter
 * and exit set isHover, which ObjectSelectotController reads, and pass the linked hierarchy object
 * to the editor's hover highlighting.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class SelectorDropdowOption : MonoBehaviour, IPointerExitHandler , IPointerEnterHandler
{

    [SerializeField] private SelectorDropdown selectorField;
    [SerializeField] private Button button;
    [SerializeField] private TextMeshProUGUI modelNameTxt;
    [SerializeField] private Transform AttachedGameobject;
    [SerializeField] private SelectorHoverInfo hoverInfo;
    public HierarchyManager hierarchycontroller;
    public LinkedGameObject linked;

    public bool isHover;
   

    private void Start()
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            selectorField.SaveInformation(AttachedGameobject.name, AttachedGameobject);
            selectorField.DropdownContent.SetActive(false);
            selectorField.refImage.gameObject.SetActive(false);
        });

    }

    /// <summary>
    /// Must be called before the option is hovered or clicked, because it sets the model, hover
    /// info and linked object that those handlers use.
    /// </summary>
    public void InitializedOption(string name, Transform model, HierarchyManager controller)
    {
        modelNameTxt.text = name;
        AttachedGameobject = model;
        hoverInfo.AttachedGameobjectInfo = (model.gameObject);
        hierarchycontroller = controller;
        linked = hierarchycontroller.GetCurrentHierarchyLinkedObject(AttachedGameobject.gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHover = false;
        // Passing null clears the hover highlight.
        NftEditor.instance.HandleSelectionManager.HandleModelHover(null);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isHover = true;
        NftEditor.instance.HandleSelectionManager.HandleModelHover(linked);
    }
}
