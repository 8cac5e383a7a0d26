/*
 * An ICommand over a previous and a current selection whose three methods have empty bodies, so
 * running it has no effect.
 */
using UnityEngine;

public class SingleSelectionCommand : ICommand
{
    private LinkedGameObject LastModelSelected;
    private LinkedGameObject CurrentModelSelected;
   
    public void InitializeCommand(LinkedGameObject LastModel, LinkedGameObject CurrentModel)
    {
        
    }

    public void Execute()
    {
   
    }

    public void Undo()
    {
        
    }
}
