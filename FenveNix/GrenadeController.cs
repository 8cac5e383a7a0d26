/*
 * Spawns and launches a thrown projectile each time the throw key is pressed, reading its damage,
 * curve, radius, duration and type from this controller. A throw clears readyToThrow and schedules
 * ResetThrow after throwCooldown, so only one projectile can be in the cooldown window at a time.
 * Every frame the controller also recomputes the weight-dependent modifiers through
 * NFTPreviewManager and writes the throw counter to its bullets text. setWeaponParts picks the
 * grab point out of spawned parts by matching them against the saved object list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Siccity.GLTFUtility;

public class GrenadeController : MonoBehaviour
{
    [Header("Object Picker Transforms")]
    [SerializeField] private Transform grabPoint;

    [Header("Propreties Values")]
    [SerializeField] private float Damage;
    [SerializeField] private float EffectDuration;
    [SerializeField] private float RadiusOfEffect;
    [SerializeField] private float Weight;
    [SerializeField] private float ThrowForce;
    [SerializeField] private float TimeToDetonate;
    [SerializeField] private float DamageModifier;
    [SerializeField] private float PlayerSpeedModifier;
    [SerializeField] private float ThrowForceModifier;
    [SerializeField] private string GrenadeType;
    private float currentDamageModifierValue;
    private float currentThrowForceValue;
    public AnimationCurve DmgCurve;

    [Header("Throwing")]
    public KeyCode throwKey = KeyCode.Mouse0;

    [Header("References")]
    public Transform cam;
    public Transform attackPoint;
    public GameObject objectToThrow;
    public GameObject RadiusSphere;

    [Header("Settings")]
    public float totalThrows;
    public float throwCooldown;
    private int throwNumber;

    public float theowUpwardForce;

    private bool readyToThrow;
    private GameObject projectile;
    private bool canChangeUI = false;
    public void setWeaponProprieties()
    {
    }

    /// <summary>
    /// Each part's name has "(Clone)" stripped in place before comparing. Its transform becomes the
    /// grab point when a saved entry with part name "Grab Point" has the same model name, and the
    /// last matching part in the list wins.
    /// </summary>
    public void setWeaponParts(List<GameObject> parts)
    {
        foreach(GameObject part in parts)
        {
            foreach (NftData.NFT_Objects obj in Save_Load.instance.currentData.listOfObjs)
            {
                part.name = part.name.Replace("(Clone)", "");
                if (obj.ObjectPartName == "Grab Point")
                {
                    if (obj.modelName == part.name)
                    {
                        grabPoint = part.transform;
                    }
                }
            }
        }
    }


    /// <summary>
    /// totalThrows is set to infinity, so the totalThrows &gt; 0 check never blocks and
    /// decrementing it has no effect. For example, TimeToDetonate 3 gives a cooldown of 8 seconds.
    /// </summary>
    void Start()
    {
        readyToThrow = true;

        totalThrows = Mathf.Infinity;
        throwCooldown = TimeToDetonate+5;
        throwNumber = 1;
    }

    void Update()
    {
        if (Input.GetKeyDown(throwKey) && readyToThrow && totalThrows > 0)
        {
            Throw();
        }
        // This runs after the throw check, so a throw uses modifier values computed on the
        // previous frame.
        setWeightModifier();
        UpdateUI();
    }

    /// <summary>
    /// Throw adds these modifiers to base damage and force, so zero is the neutral value when
    /// weight is off. Player speed is written to the shared manager either way, with 1 when weight
    /// is off.
    /// </summary>
    private void setWeightModifier()
    {
        if (NFTPreviewManager.instance.useWeight)
        {
            currentDamageModifierValue = DamageModifier;
            currentThrowForceValue = ThrowForceModifier;
            NFTPreviewManager.instance.PlayerSpeedModifierValue = PlayerSpeedModifier;
        }
        else
        {
            currentDamageModifierValue = 0;
            currentThrowForceValue = 0;
            NFTPreviewManager.instance.PlayerSpeedModifierValue = 1;
        }
    }

    private void Throw()
    {
        // Cleared first so that further presses are ignored until ResetThrow runs.
        readyToThrow = false;

        projectile = Instantiate(objectToThrow, attackPoint.position, cam.rotation);
        
        projectile.AddComponent<Rigidbody>();
        Grenade grenade= projectile.AddComponent<Grenade>();
        grenade.Damage = Damage + currentDamageModifierValue;
        grenade.DmgCurve = DmgCurve;
        grenade.Radius = RadiusOfEffect;
        grenade.RadiusSphere = RadiusSphere;
        grenade.effectDuration = EffectDuration;
        grenade.type = GrenadeType;
        SphereCollider sphere = projectile.AddComponent<SphereCollider>();
        sphere.radius = 0.3f;
        // Fetched back because the return value of the AddComponent call above was not kept.
        Rigidbody projectileRb = projectile.GetComponent<Rigidbody>();

        // For example, ThrowForce 10, modifier 2 and upward force 3 give camera forward times 12
        // plus this object's up times 3, applied as a single impulse.
        Vector3 forceToAdd = cam.transform.forward * (ThrowForce+ currentThrowForceValue) + transform.up * theowUpwardForce;

        projectileRb.AddForce(forceToAdd, ForceMode.Impulse);

        totalThrows--;
        // This drops the displayed count to 0 until ResetThrow restores it to 1.
        throwNumber--;
        Invoke(nameof(ResetThrow), throwCooldown);
    }
    private void ResetThrow()
    {
        readyToThrow = true;
        throwNumber = 1;
    }

    private void UpdateUI()
    {
        // Shows "1/∞" when ready and "0/∞" during cooldown.
        NFTPreviewManager.instance.bulletsTxt.text = throwNumber + "/"+ "∞";
    }
}
