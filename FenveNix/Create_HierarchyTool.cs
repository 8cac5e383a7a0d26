/*
 * Hierarchy tool whose click, after the base handling, activates the create-field screen and the
 * manager's collapse root and sets dontCloseField to true. Nothing in this class sets the flag
 * back to false.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Create_HierarchyTool : HierarchyToolBase
{
    [SerializeField]
    private TMP_InputField gameObjectName;
    [SerializeField]
    private UnityEngine.UI.Button ConfirmButton;
    [SerializeField]
    public GameObject CreateFieldScreen;
    public bool dontCloseField = false;
    public override void OnClickAction()
    {
        base.OnClickAction();

         CreateFieldScreen.SetActive(true);
        dontCloseField = true;
        manager.ColapseRoot.SetActive(true);

    }

    public override void InitializeButton()
    {
        base.InitializeButton();
    }
}
