/*
 * Swaps the weapon held by the current puppet. SwitchWeapon destroys the old weapon, places a new
 * puppet, waits for the new weapon object to be built, parents it to the puppet and moves the aim
 * anchor by weapon type. The serialized prefabs and references are read elsewhere, such as
 * DamagePopupPrefab in Flames.
 */
using UnityEngine;

public class WeaponManager : ManagerFather
{
    [Header("Reference")]
    [SerializeField] public Camera MainCamera;

    [SerializeField] public IGAInformations igaInfo;
    [SerializeField] public GameManager gameManager;
    [SerializeField] Transform PuppetRoot;

    public LineRenderer throwLineRenderer;

    [Header("Effects")]
    [SerializeField] public GameObject DamagePopupPrefab;
    [SerializeField] public ParticleSystem MuzzleFlash;
    [SerializeField] public ParticleSystem HitEffect;
    [SerializeField] public TrailRenderer TrailEffect;
    [SerializeField] public Transform ADSPosition;
    [SerializeField] public GameObject FlamePrefab;
    [SerializeField] public GameObject ProjectileLauncherBulletPrefab;
    [SerializeField] public GameObject ExplosionPrefab;




    public GameObject CurrentWeapon;

    LANMERIA.Data.IGAData currentIGA;

    /// <summary>
    /// This counts switch calls so that a build which finishes late can tell it has been overtaken.
    /// </summary>
    int switchRequest;


    public async void SwitchWeapon(LANMERIA.Data.IGAData data)
    {
        int request = ++switchRequest;
        if(CurrentWeapon != null)
        {
            Destroy(CurrentWeapon);
        }
        
        gameManager.puppetManager.PupperPlacer(GameManager.Instance.igaFactory.GetIGAPuppet(data, "Weapon Puppet"), "Puppet.Weapon");
        GameObject fabricated = await GameManager.Instance.igaFactory.FabricateIGAAsync(data);
        // Another SwitchWeapon began during the wait: calls A then B get requests 1 and 2, so A's
        // result is destroyed and B's is kept.
        if(request != switchRequest)
        {
            if(fabricated != null)
            {
                Destroy(fabricated);
            }
            return;
        }
        CurrentWeapon = fabricated;
        CurrentWeapon.transform.parent = gameManager.puppetManager.currentInstantiatePuppet.transform;
        
        
        // Throwables and melee items use a different aim-anchor position from other weapons.
        if(data.Type == igaInfo.GetDataID("Throwable") || data.Type == igaInfo.GetDataID("Melee"))
        {
            ADSPosition.transform.parent.localPosition = new Vector3(0.43f, -0.205f, 0.63f);
        }
        else
        {
            ADSPosition.transform.parent.localPosition =new Vector3(0.162f,-0.20500004f,0.21f);
        }
        
        // After reparenting, parent is the puppet, so this zeroes the puppet's local position as
        // well as the weapon's own.
        CurrentWeapon.transform.parent.localPosition = Vector3.zero;
        CurrentWeapon.transform.localPosition = Vector3.zero;
        CurrentWeapon.transform.localEulerAngles = Vector3.zero;
        
        
        currentIGA = data;
    }
}
