/// <summary>
/// Holds the string key for the extra slot product; it is public static and can be reassigned.
/// </summary>
public static class TALDERENProducts 
{
    public static string EXTRA_SLOT = "extraslot";
}
