using UnityEngine;

/// <summary>  
/// static class for debugging using visual graphic
/// </summary>
public static class DebugUtility
{
    /// <summary>  
    /// Draws visual debug line to help make sure transform.right|up|forward point in the proper direction
    /// </summary>  
    public static void DrawVector(Vector3 intersection, float size = 1, float duration = 0, Color? color = null)
    {
        Debug.DrawLine(intersection, intersection + Vector3.up * size, color ?? Color.red, duration);
        Debug.DrawLine(intersection, intersection + Vector3.right * size, color ?? Color.green, duration);
        Debug.DrawLine(intersection, intersection + Vector3.forward * size, color ?? Color.blue, duration);
    }

}
