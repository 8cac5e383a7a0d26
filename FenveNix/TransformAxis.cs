/// <summary>
/// Different axis
/// </summary>
public enum TransformAxis
{
    xAxis,
    yAxis,
    zAxis,
    /// <summary>
    /// Numbered 0 to 3; appending keeps stored values valid.
    /// </summary>
    centerAxis,
}
