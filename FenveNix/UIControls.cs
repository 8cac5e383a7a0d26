/*
 * Shows one registered Layout panel at a time, keeping a history stack so SetPreviousScreen can
 * step back. It also opens and closes the current screen's vertical sub-menus by tweening their
 * height with DOTween. Start must run before the other calls, because it builds the
 * panel-to-layout lookup, hides every listed panel and shows the start screen.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is the main menu script, it manages all layers, windows, panels, menus, submenus, dropdowns and all other UI elements 
/// </summary>
public class UIControls : MonoBehaviour
{

    /// <summary>
    /// Each SetActiveScreen pushes the screen being left; popping with nothing pushed throws
    /// InvalidOperationException.
    /// </summary>
    Stack<Layout> previousActiveScreens = new();

    public float tweenAnimationSpeed = 0.5f; //The speed of tween UI animations in seconds.

    [SerializeField] Layout[] screenList;
    /// <summary>
    /// Keyed by panel GameObject; a panel listed twice in screenList makes Add throw in Start.
    /// </summary>
    Dictionary<GameObject, Layout> screenSearch;


    [SerializeField] Layout startScreen;
    Layout currentActiveScreen;
    VerticalSubMenu currentActiveSubMenu;

    private void Start()
    {
        screenSearch = new();

        if (startScreen.panelObject == null) //This sets the first screen in the UIPanels array as the start screen if no screen is manually assigned.
        {
            startScreen = screenList[0];
        }

        foreach (var screen in screenList)
        {
            screen.panelObject.SetActive(false);
            screenSearch.Add(screen.panelObject, screen);
        }
        startScreen.panelObject.SetActive(true);
        currentActiveScreen = startScreen;
    }

    public void SetActiveScreen(GameObject targetScreen)
    {
        currentActiveScreen.panelObject.SetActive(false);
        // History is pushed before the lookup, so an unregistered target can still be left with
        // SetPreviousScreen.
        previousActiveScreens.Push(currentActiveScreen);

        Layout newLayout;

        if (screenSearch.ContainsKey(targetScreen))
        {
            newLayout = screenSearch[targetScreen];
            currentActiveScreen = newLayout;

            currentActiveScreen.panelObject.SetActive(true);
        }
        else
        {
            Debug.LogWarning("You are trying to load a layout that does not contain a refference in UIController, please add a new Layout to UIController with the desired GameObject and arguments.");
            // An unregistered target gets a new Layout that holds only its panel, and the cursor
            // is unlocked and shown.
            newLayout = new Layout();
            newLayout.panelObject = targetScreen;
            currentActiveScreen = newLayout;

            currentActiveScreen.panelObject.SetActive(true);

            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }

    public void SetPreviousScreen()
    {
        currentActiveScreen.panelObject.SetActive(false);
        currentActiveScreen = previousActiveScreens.Pop();
        currentActiveScreen.panelObject.SetActive(true);
    }

    public void OpenSubMenu(GameObject targetElement)
    {
        // Only one sub-menu is open at a time; the open one closes before another opens.
        if (currentActiveSubMenu != null)
        {
            CloseSubMenu();
        }
        bool foundMatch = false;
        VerticalSubMenu targetSubmenu = null;
        // Only the current screen's sub-menus are searched.
        foreach (var subMenu in currentActiveScreen.subMenus)
        {
            if (subMenu.panelObject == targetElement)
            {
                foundMatch = true;
                targetSubmenu = subMenu;
                break;
            }
        }
        if (foundMatch)
        {
            // Activated before the tween so that the height growth is visible; the width is kept
            // and the height goes to originalHeight over tweenAnimationSpeed seconds.
            targetSubmenu.panelObject.SetActive(true);
            currentActiveSubMenu = targetSubmenu;
            var ObjectRef = targetSubmenu.panelObject.GetComponent<RectTransform>();

            Vector2 targetSize = new Vector2(ObjectRef.sizeDelta.x, targetSubmenu.originalHeight);

            DOTween.To(() => ObjectRef.sizeDelta, x => ObjectRef.sizeDelta = x, targetSize, tweenAnimationSpeed);
        }
        else
        {
            Debug.LogError("You're trying to open a non-registered subMenu, I can't do that because I don't have its target values. Please assign a sub menu with the object you want to animate on the UIController object");
        }
    }

    public void CloseSubMenu()
    {
        if (currentActiveSubMenu != null)
        {
            var ObjectRef = currentActiveSubMenu.panelObject.GetComponent<RectTransform>();

            // Starts a tween toward zero height; the panel is deactivated and the reference is
            // cleared within this same call.
            Vector2 targetSize = new Vector2(ObjectRef.sizeDelta.x, 0);

            DOTween.To(() => ObjectRef.sizeDelta, x => ObjectRef.sizeDelta = x, targetSize, tweenAnimationSpeed);

            new WaitForSeconds(tweenAnimationSpeed);

            currentActiveSubMenu.panelObject.SetActive(false);
            currentActiveSubMenu = null;
        }
        else
        {
            Debug.LogWarning("Calling CloseSubMenu but no sub menus are currently open!");
        }
    }

    public void OpenPopUpWindow()
    {

    }

    public void ClosePopUpWindow()
    {

    }

    public void BasicToggleElement(GameObject targetElement)
    {
        // Flips the element's own active flag.
        if (targetElement.activeSelf)
        {
            targetElement.SetActive(false);
        }
        else
        {
            targetElement.SetActive(true);
        }
    }

    public void ToggleWindowMode()
    {

    }

    public void CloseApp()
    {
        // Application.Quit has no effect while running in the Unity Editor.
        Application.Quit();
    }
}

/// <summary>
/// One screen entry edited in the Inspector; panelObject is its key in the lookup.
/// </summary>
[System.Serializable]
public class Layout
{
    public string name;
    public GameObject panelObject;
    public bool isMouseLocked;
    public VerticalSubMenu[] subMenus;
}

[System.Serializable]
public class VerticalSubMenu
{
    public string name;
    public GameObject panelObject;
    /// <summary>
    /// Height the sub-menu tweens to when opened; closing tweens it to 0.
    /// </summary>
    public float originalHeight;

}
[System.Serializable]
public class HorizontalSubmenu //Not currently implemented
{
    public string name;
    public GameObject panelObject;
    public float originalWidth;
}
