// Stand-in for QuickOutline: nothing is drawn; the component keeps the outline's colour, width and mode that the app sets.
using UnityEngine;

[DisallowMultipleComponent]
public partial class QuickOutline : MonoBehaviour
{
    public enum Mode { All, Visible, Hidden }

    [SerializeField] private Mode outlineMode;
    [SerializeField] private Color outlineColor = Color.white;
    [SerializeField, Range(0f, 10f)] private float outlineWidth = 2f;

    public Mode OutlineMode { get => outlineMode; set => outlineMode = value; }
    public Color OutlineColor { get => outlineColor; set => outlineColor = value; }
    public float OutlineWidth { get => outlineWidth; set => outlineWidth = value; }
}
