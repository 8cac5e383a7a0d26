// Stand-in for UnityEngine.Color's HSV conversions (the Unity engine is not available here): the plain RGB/HSV formulas.
namespace UnityEngine
{
    public partial struct Color
    {
        public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
        {
            float max = Mathf.Max(rgbColor.r, Mathf.Max(rgbColor.g, rgbColor.b));
            float min = Mathf.Min(rgbColor.r, Mathf.Min(rgbColor.g, rgbColor.b));
            float delta = max - min;
            V = max;
            S = max > 0f ? delta / max : 0f;
            if (delta <= 0f) H = 0f;
            else if (max == rgbColor.r) H = ((rgbColor.g - rgbColor.b) / delta + 6f) % 6f / 6f;
            else if (max == rgbColor.g) H = ((rgbColor.b - rgbColor.r) / delta + 2f) / 6f;
            else H = ((rgbColor.r - rgbColor.g) / delta + 4f) / 6f;
        }

        public static Color HSVToRGB(float H, float S, float V)
        {
            float h = (H - Mathf.Floor(H)) * 6f;
            float c = V * S;
            float x = c * (1f - System.Math.Abs(h % 2f - 1f));
            float m = V - c;
            float r, g, b;
            if (h < 1f) { r = c; g = x; b = 0f; }
            else if (h < 2f) { r = x; g = c; b = 0f; }
            else if (h < 3f) { r = 0f; g = c; b = x; }
            else if (h < 4f) { r = 0f; g = x; b = c; }
            else if (h < 5f) { r = x; g = 0f; b = c; }
            else { r = c; g = 0f; b = x; }
            return new Color(r + m, g + m, b + m, 1f);
        }
    }
}
