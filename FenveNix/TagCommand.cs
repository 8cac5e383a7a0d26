/*
 * Undoable tag toggle. Undo applies the negated state, which assumes the tag held the opposite
 * value before.
 */
using System.Buffers.Text;
using UnityEngine;

public class TagCommand : ICommand
{
    bool currentState;

    Tag tagContent;
    public void InitializeCommand(Tag tag, bool currentState)
    {
        tagContent = tag;
        this.currentState = currentState;
        Debug.Log("InitializeCommand -> ~TagCommand");
        return;
    }

    public void Execute()
    {
        tagContent.TagCommand(currentState);
        Debug.Log("Execute -> ~TagCommand");

    }

    public void Undo()
    {
        tagContent.TagCommand(!currentState);
        Debug.Log("Undo -> ~TagCommand");

    }
}
