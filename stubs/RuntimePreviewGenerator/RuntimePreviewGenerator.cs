// Stand-in for RuntimePreviewGenerator: rendering is not rebuilt, so a model preview is a blank texture of the asked size
// in the background colour.
using UnityEngine;

public static partial class RuntimePreviewGenerator
{
    public static bool MarkTextureNonReadable { get; set; } = true;
    public static Vector3 PreviewDirection { get; set; } = new Vector3(-0.7f, -0.4f, -1f);
    public static float Padding { get; set; }
    public static Color BackgroundColor { get; set; } = new Color(0.3f, 0.3f, 0.3f, 1f);

    public static Texture2D GenerateModelPreview(Transform model, int width = 64, int height = 64, bool shouldCloneModel = false, bool shouldIgnoreParticleSystems = true)
    {
        if (model == null) return null;
        var texture = new Texture2D(width, height) { name = model.name + " Preview" };
        var pixels = new Color[width * height];
        for (int i = 0; i < pixels.Length; i++) pixels[i] = BackgroundColor;
        texture.SetPixels(pixels);
        texture.Apply();
        return texture;
    }
}
