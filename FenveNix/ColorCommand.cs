using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Undoable colour change: Execute applies the new colour, Undo restores the previous one via the
/// same inspector.
/// </summary>
public class ColorCommand : ICommand
{
    Color LastColor;
    Color CurrentColor;

    Color_Inspector inspector;
    public void InitializeCommand(Color current, Color last, Color_Inspector inspector)
    {
        CurrentColor = current;
        LastColor = last;

        this.inspector = inspector;
        Debug.Log("InitializeCommand -> ~ColorCommand");
        return;
    }

    public void Execute()
    {
        inspector.ColorCommand(CurrentColor);
        Debug.Log("Execute -> ~ColorCommand");
    }

    public void Undo()
    {
        inspector.ColorCommand(LastColor);
        Debug.Log("Undo -> ~ColorCommand");
    }


}
