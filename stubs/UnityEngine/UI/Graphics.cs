// Stand-in for UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text; the Unity engine is not available here): what they show is kept as data, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract partial class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract partial class MaskableGraphic : Graphic
    {
    }

    public partial class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public partial class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public partial class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
