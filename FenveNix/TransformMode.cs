/// <summary>
/// The type of modes that exist in transform mode
/// </summary>
public enum TransformMode
{
    /// <summary>
    /// Position is zero, so an unset mode means Position.
    /// </summary>
    Position,
    Rotation,
    Scale,
}
