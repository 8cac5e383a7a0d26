/*
 * Base for the gizmo mode toggles driven by TogglesManager. Initialize hooks the switch button to
 * ChangeTo, and subclasses fill in the empty virtual hooks.
 */
using FenveNix;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ToggleBase : MonoBehaviour
{
    [SerializeField]
    public TogglesManager manager;
    [SerializeField]
    public Button SwitchState;
    [SerializeField]
    public Image OutlineBorder;
    [SerializeField]
    public GameObject ColapseContent;
    [SerializeField]
    public Button ColapseButton;
    [SerializeField]
    public TMP_InputField textField;
    public bool isActive;
    public virtual void Initialize()
    {
        SwitchState.onClick.AddListener(ChangeTo);
    }


    public virtual void ChangeTo()
    {

    }

    public virtual void OnEnableToogle()
    {

    }

    /// <summary>
    /// Flips the panel relative to its state in the hierarchy, so a panel hidden by an inactive
    /// parent counts as closed and gets activated.
    /// </summary>
    public virtual void ColapseState()
    {
        ColapseContent.SetActive(!ColapseContent.activeInHierarchy);
    }

    public virtual void setStepValue()
    {

    }

    public virtual void OnValueChangeInStepInputField(string value)
    {

    }
}
