/*
 * Renders a preview image of a given model with RuntimePreviewGenerator, shows it as a sprite, and
 * keeps the texture for retrieval. A slider sets the alpha of an overlay image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThumbnailPreview : MonoBehaviour
{
    [SerializeField] private Image showThumbnail;
    [SerializeField] private Slider brightnessSlider;
    [SerializeField] private Image brightnessColor;

    public Vector2Int previewTextureSize = Vector2Int.one * 1024;

    [HideInInspector] public Texture2D WeaponThumbnail;

    private void Start()
    {
        brightnessColor.color = new Color(255, 255, 255, 0);
        brightnessSlider.value = 0;

        // The slider value goes straight into the overlay's alpha, so the slider's range decides
        // how opaque the overlay can get; 0 leaves it fully transparent.
        brightnessSlider.onValueChanged.AddListener((value) =>
        {
            brightnessColor.color = new Color(brightnessColor.color.r, brightnessColor.color.g, brightnessColor.color.b, value);
        });
    }

    public void GenerateThumbnail(GameObject model)
    {

        var assignedWeapon = model;

        // The generator settings are static, so they are set before every render. The texture is
        // left readable, the preview direction is (-1, 0, 0), padding is 0.1, and the background
        // is transparent.
        RuntimePreviewGenerator.MarkTextureNonReadable = false;
        RuntimePreviewGenerator.PreviewDirection = new Vector3(-1, 0, 0);
        RuntimePreviewGenerator.Padding = 0.1f;
        RuntimePreviewGenerator.BackgroundColor = new Color(1f, 1f, 1f, 0f);
        // The size comes from previewTextureSize, which is 1024 by 1024 unless changed in the
        // Inspector.
        WeaponThumbnail = RuntimePreviewGenerator.GenerateModelPreview(assignedWeapon.transform, previewTextureSize.x, previewTextureSize.y, false, true);

        // The sprite spans the whole texture, with its pivot at the bottom-left corner.
        showThumbnail.sprite = Sprite.Create(WeaponThumbnail, new Rect(0, 0, WeaponThumbnail.width, WeaponThumbnail.height), Vector2.zero);
    }

    public Texture2D getNFT_Thumbnail()
    {
        return WeaponThumbnail;
    }
}
