/*
 * Gives other code one static handle to the scene's menu and weapon UI managers; Awake keeps the
 * first instance and never replaces it.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    [Header("References")]
    [SerializeField] public MenuManager menuManager;
    [SerializeField] public WeaponUIManager weaponUIManager;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

}
