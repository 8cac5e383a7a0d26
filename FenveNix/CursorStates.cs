/// <summary>
/// Different visual states of the cursor
/// </summary>
public enum CursorStates
{
    /// <summary>
    /// A state with no entry in CursorTypes gets a null texture.
    /// </summary>
    Default,
    HierarchyDrag
}
