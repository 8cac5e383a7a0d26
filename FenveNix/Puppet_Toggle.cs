/*
 * Toggle that flips the editor's puppet root on and off and keeps its outline border matching the
 * puppet's resulting state. It also owns a collapsible content panel that its collapse button
 * opens and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Puppet_Toggle : ToggleBase
{
    public override void ChangeTo() 
    {
        base.ChangeTo();
        ShowHidePuppet();
    }

    private void OnDisable()
    {
        // Disabling the toggle closes the panel, so the panel is always closed when the toggle
        // comes back.
        ColapseContent.SetActive(false);
    }

    public override void Initialize()
    {
        base.Initialize();
        ColapseContent.SetActive(false);
        // Listeners are cleared first, so repeated Initialize calls leave exactly one handler that
        // flips the panel.
        ColapseButton.onClick.RemoveAllListeners();
        ColapseButton.onClick.AddListener(delegate
        {
            ColapseContent.SetActive(!ColapseContent.activeSelf);
        });
    }

    public override void OnValueChangeInStepInputField(string value)
    {
        base.OnValueChangeInStepInputField(value);
    }

    void ShowHidePuppet()
    {
        if (NftEditor.instance.PuppetRoot != null)
        {
            NftEditor.instance.PuppetRoot.SetActive(!NftEditor.instance.PuppetRoot.activeInHierarchy);
            // activeInHierarchy is read after SetActive, so the border follows the resulting
            // state. A puppet under an inactive parent stays inactive in the hierarchy, and its
            // border stays off.
            if (NftEditor.instance.PuppetRoot.activeInHierarchy)
            {
                OutlineBorder.gameObject.SetActive(true);
            }
            else
            {
                OutlineBorder.gameObject.SetActive(false);
            }
        }
    }
}
