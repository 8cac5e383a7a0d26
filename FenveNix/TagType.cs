/// <summary>
/// Enum to outline the type of tag
/// </summary>
public enum TagType
{
    /// <summary>
    /// Style is zero, so it is what unset fields hold.
    /// </summary>
    Style,
    Theme
}
