/*
 * Hierarchy tool button that runs the base click handling and then asks the shared CommandManager
 * to redo the last undone command.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RedoTool : HierarchyToolBase
{
  
    public override void OnClickAction()
    {
        base.OnClickAction();
        Redo();
    }


    public override void InitializeButton()
    {
        base.InitializeButton();
    }


    void Redo()
    {
        CommandManager.Instance.RedoCommand();
    }
}
