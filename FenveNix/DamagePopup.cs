/*
 * A damage label that removes itself: UpdateText sets its text, and Start destroys the object
 * after TimeToDestroy seconds.
 */
using TMPro;
using UnityEngine;

public class DamagePopup : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI dmgText;
    [SerializeField] float TimeToDestroy = 4f;

    public void UpdateText(string text)
    {
        dmgText.text = text;
    }

    private void Start()
    {
        Destroy(gameObject, TimeToDestroy);
    }
}
