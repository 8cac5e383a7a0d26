/*
 * Switches between the scope overlay and the crosshair, and updates the ammo label, in response to
 * EventManager events. It subscribes on enable and unsubscribes on disable, so a disabled object
 * gets no calls.
 */
using TMPro;
using UnityEngine;


public class WeaponUIManager : MonoBehaviour
{

    [Header("References")]
    [SerializeField] GameObject ScopeImage;
    [SerializeField] GameObject Crosshair;
    [SerializeField] TextMeshProUGUI bulletAmmoCount;

    void OnEnable()
    {
        EventManager.isWeaponScopingEvent += WeaponIsScoping;
        EventManager.UpdateBulletInformationEvent += UpdateAmmoCount; 
    }
    void OnDisable()
    {
        EventManager.isWeaponScopingEvent -= WeaponIsScoping;
        EventManager.UpdateBulletInformationEvent -= UpdateAmmoCount;

    }


    void WeaponIsScoping(bool state)
    {
        if(state)
        {
            ScopeImage.SetActive(true);
            Crosshair.SetActive(false);
        }
        else
        {
            ScopeImage.SetActive(false);
            Crosshair.SetActive(true);
        }

    }

    void UpdateAmmoCount(int currentAmmo, float maxAmmo)
    {
        // maxAmmo is not shown, so 12 rounds reads "12 / ∞ ".
        bulletAmmoCount.text = currentAmmo + " / ∞ ";
    }

}
