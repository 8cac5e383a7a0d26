// Stand-in for TextMesh Pro's texts (TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro, fonts, TMP_TextUtilities; a Unity-only package): a text holds its text and style as data, nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public partial class TMP_FontAsset : ScriptableObject { }

    public partial struct TMP_LinkInfo
    {
        internal string id, text;
        public string GetLinkID() => id;
        public string GetLinkText() => text;
    }

    public partial class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    public abstract partial class TMP_Text : MaskableGraphic
    {
        protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize { get; set; } = 36f;
        public TMP_FontAsset font { get; set; }
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        public float alpha
        {
            get => color.a;
            set { Color c = color; c.a = value; color = c; }
        }
    }

    public partial class TextMeshProUGUI : TMP_Text
    {
    }

    public partial class TextMeshPro : TMP_Text
    {
    }

    public static partial class TMP_TextUtilities
    {
        // No text is laid out, so no point falls on a link.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) => -1;
    }
}
