/*
 * Shrinks a TextMeshPro text's font size as its text grows, recomputing it every frame from the
 * size read at Start.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class DynamicFontSize : MonoBehaviour
{
    private TMP_Text textMeshPro;
    private int originalFontSize;
    public float reductionFactor = 1.04f;

    private void Start()
    {
        // Get the TMP_Text component attached to the same GameObject
        textMeshPro = GetComponent<TMP_Text>();
        if (textMeshPro != null)
        {
            originalFontSize = Mathf.RoundToInt(textMeshPro.fontSize); // Convert to int
        }
    }

    private void Update()
    {
        AdjustFontSize();
    }

    private void AdjustFontSize()
    {
        if (textMeshPro == null)
            return;

        int textLength = textMeshPro.text.Length;
        // Each frame starts from the stored size, so the shrinking doesn't compound. Example: size
        // 36 with 10 characters gives 36 - 10.4 = 25.6, truncated to 25. The result never goes
        // below 1.
        int newFontSize = Mathf.Max(1, (int)(originalFontSize - (textLength * reductionFactor))); // Convert to int
        textMeshPro.fontSize = newFontSize;
    }
}
