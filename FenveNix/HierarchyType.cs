/// <summary>
/// Hierarchy type
/// </summary>
public enum HierarchyType
{
    /// <summary>
    /// None is zero, so unset fields read as None.
    /// </summary>
    None,
    EditorHierarchy,
    ObjectSelectorHierarchy
}
