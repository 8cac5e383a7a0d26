using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// One menu section; activating it hides whichever section was current before and registers itself
/// as the new current section.
/// </summary>
public class IGASubsection : MonoBehaviour
{
    [SerializeField] MenuManager menuManager;
    [SerializeField] public Button SwitchButton;
    [SerializeField] Transform Content;
    [SerializeField] GameObject Subsection;

    public UnityEvent EnableScreen = new UnityEvent();
    public UnityEvent DisableScreen = new UnityEvent();

    void Awake()
    {
        EnableScreen.AddListener(ActivateScreen);
        DisableScreen.AddListener(DeactivateScreen);

        SwitchButton.onClick.AddListener(() => { EnableScreen.Invoke(); });
    }

    public IGAEntry AddEntry(IGAEntry entryPrefab)
    {
        IGAEntry iGAEntry = Instantiate(entryPrefab, Content);
        return iGAEntry;
    }

    public void ActivateScreen()
    {
        Subsection.SetActive(true);
        // The previous section is disabled after this one is shown. If this section was already
        // current, it is left visible, so clicking its own button again keeps it active.
        if (menuManager.currentSection != null && menuManager.currentSection != this)
        {
            menuManager.currentSection.DisableScreen.Invoke();
        }
        menuManager.currentSection = this;
    }

    public void DeactivateScreen()
    {
        Subsection.SetActive(false);
    }
}
