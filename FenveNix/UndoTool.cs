/*
 * Hierarchy tool button that runs the base click handling and then asks the shared CommandManager
 * to undo the last command.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UndoTool : HierarchyToolBase
{

    public override void OnClickAction()
    {
        base.OnClickAction();
        Undo();
    }


    public override void InitializeButton()
    {
        base.InitializeButton();
    }


    void Undo()
    {
        CommandManager.Instance.UndoCommand();
    }
}
