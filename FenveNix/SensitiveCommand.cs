/*
 * Undoable sensitive-content toggle. Undo applies the negation of the stored status, so it
 * restores the old state only if that state was the opposite.
 */
using UnityEngine;

public class SensitiveCommand : ICommand
{

    SensitiveContentInfo sensitiveContent;

    bool status;
    public void InitializeCommand(bool status, SensitiveContentInfo sens)
    {
        this.status = status;
        sensitiveContent = sens;
        Debug.Log("InitializeCommand -> ~SensitiveCommand");
        return;
    }

    public void Execute()
    {
        sensitiveContent.SensitiveCommand(status);
        Debug.Log("Execute -> ~SensitiveCommand");

    }

    public void Undo()
    {
        sensitiveContent.SensitiveCommand(!status);
        Debug.Log("Undo -> ~SensitiveCommand");

    }
}
