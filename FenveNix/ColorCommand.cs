using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Undoable colour change: Execute applies the new colour, Undo restores the previous one, on the
/// material that was inspected when the change was made.
/// </summary>
public class ColorCommand : ICommand
{
    Color LastColor;
    Color CurrentColor;

    Color_Inspector inspector;
    Material material;
    public void InitializeCommand(Color current, Color last, Color_Inspector inspector)
    {
        CurrentColor = current;
        LastColor = last;

        this.inspector = inspector;
        material = inspector.currentMaterial;
        Debug.Log("InitializeCommand -> ~ColorCommand");
        return;
    }

    public void Execute()
    {
        inspector.ColorCommand(material, CurrentColor);
        Debug.Log("Execute -> ~ColorCommand");
    }

    public void Undo()
    {
        inspector.ColorCommand(material, LastColor);
        Debug.Log("Undo -> ~ColorCommand");
    }


}
