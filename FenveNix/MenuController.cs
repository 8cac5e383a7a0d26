/*
 * Drives the hamburger menu and the preferences screen. Start first asks MenuSaveController to
 * load saved menu data, hides the menu and binds the preferences and tutorial buttons. It then
 * gathers every MouseChecker under MenuRoot. Each frame, a mouse button held outside all gathered
 * checkers hides an open menu, and OnDestroy asks MenuSaveController to save.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public static MenuController instance;
    public Tutorial_UI tutorialUI;

    [Header("Buttons")]
    [SerializeField] Button preferenceButton;
    [SerializeField] Button TutorialButton;
    public GameObject MenuRoot;
    public Button HamburguerMenuButton;

    bool showHamburguerStatus;

    [Header("Screens")]
    [SerializeField] GameObject PreferenceScreen;
    /// <summary>
    /// Filled in Start by walking MenuRoot; entries already set in the Inspector are kept and
    /// checked too.
    /// </summary>
    [SerializeField] private List<MouseChecker> ListOfCheckers;

    private void Awake()
    {
        if(instance==null)
        {
            instance = this;
        }
    }

    void Start()
    {
        MenuSaveController.instance.LoadContent();

        showHamburguerStatus = false;
        MenuRoot.SetActive(showHamburguerStatus);

        preferenceButton.onClick.RemoveAllListeners();
        preferenceButton.onClick.AddListener(OpenPreferences);

        TutorialButton.onClick.RemoveAllListeners();
        TutorialButton.onClick.AddListener(tutorialUI.OpenMessageWindow);

        GetMouseChecker(MenuRoot.transform);
    }

    /// <summary>
    /// Depth-first walk that adds the MouseChecker on father and on every descendant, including
    /// inactive children, which Transform enumeration also visits.
    /// </summary>
    void GetMouseChecker(Transform father)
    {
        if(father.GetComponent<MouseChecker>() != null)
        {
            ListOfCheckers.Add(father.GetComponent<MouseChecker>());
        }
        foreach (Transform child in father)
        {
            GetMouseChecker(child);
        }
    }

    bool CheckIfMouseIsHover()
    {
    foreach (var item in ListOfCheckers)
        {
            if(item.isHover)
            {
                return true;
            }
        }
    return false;
    }

    void Update()
    {
        if (!CheckIfMouseIsHover())
        {
            
            // GetKey is true on every frame the button is held, but the menu is inactive after the
            // first toggle, so the activeInHierarchy check stops it toggling again.
            if (Input.GetKey(KeyCode.Mouse0) || Input.GetKey(KeyCode.Mouse1))
            {
                if (MenuRoot.activeInHierarchy)
                {
                    canShowHideMenu();
                }
            }
        }
    }

    private void OpenPreferences()
    {
        PreferenceScreen.SetActive(true);
        canShowHideMenu();
    }

    public void OpenTutorial()
    {

    }

    public void ExitPreferences()
    {
        PreferenceScreen.SetActive(false);
    }

    /// <summary>
    /// Flips the stored state and applies it; HideMenu is the call that closes the menu
    /// unconditionally.
    /// </summary>
    public void canShowHideMenu()
    {
        showHamburguerStatus = !showHamburguerStatus;

        MenuRoot.SetActive(showHamburguerStatus);
    }

    public void HideMenu()
    {
        showHamburguerStatus = false;

        MenuRoot.SetActive(showHamburguerStatus);
    }

    void OnDestroy()
    {
        MenuSaveController.instance.SaveContent();
    }
}
