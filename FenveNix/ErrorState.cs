/// <summary>
/// For checking if there is an issue in the serializer
/// </summary>
public struct ErrorState
{
    /// <summary>
    /// A default ErrorState has state false and null strings.
    /// </summary>
    public bool state;
    public string Title;
    public string errorMessage;
}
