/*
 * Toggles a lock button's sprite and isClosed state on each click, starting locked.
 */
using UnityEngine;
using UnityEngine.UI;
using TS.ColorPicker;

public class InspectorTransformLocker : MonoBehaviour
{
    [SerializeField] Button LockerButton;
    [SerializeField] Image LockerImage;
    [SerializeField] Sprite[] LockerSprites;
    public bool isClosed;

    void Start()
    {
        // Sprite index 1 is the closed state and index 0 the open state, so at least two sprites
        // are required.
        LockerImage.sprite = LockerSprites[1];
        isClosed = true;
        LockerButton.onClick.AddListener(() => { SwitchImage(); });
    }

    void SwitchImage()
    {
        if (!isClosed)
        {
            LockerImage.sprite = LockerSprites[1];
            isClosed = true;
        }
        else
        {
            LockerImage.sprite = LockerSprites[0];
            isClosed = false;
        }
    }
}
