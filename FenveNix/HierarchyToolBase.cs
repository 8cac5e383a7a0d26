/*
 * A menu button that toggles its content panel on click and shows a hover image while the pointer
 * is over it. Start hides both and wires the click, and subclasses may override the click setup,
 * the action and closing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class HierarchyToolBase : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] public ToolsManager manager;
    [SerializeField] public Button ClickButton;
    [SerializeField] public GameObject ContentOpen;
    [SerializeField] GameObject RollHoverImage;

    public bool cantClose;

    private void Start()
    {
        RollHoverImage.SetActive(false);
        ContentOpen.SetActive(false);
        InitializeButton();
    }

    public virtual void InitializeButton()
    {
        ClickButton.onClick.RemoveAllListeners();
        ClickButton.onClick.AddListener(OnClickAction);
    }

    /// <summary>
    /// Toggles from activeInHierarchy, so a panel under an inactive parent counts as closed.
    /// </summary>
    public virtual void OnClickAction()
    {
        ContentOpen.SetActive(!ContentOpen.activeInHierarchy);
    }

    /// <summary>
    /// HierarchyToolsManager calls this on each tool when the menu closes.
    /// </summary>
    public virtual void DisableTool()
    {
        ContentOpen.SetActive(false);
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        RollHoverImage.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        RollHoverImage.SetActive(false);
    }
}
