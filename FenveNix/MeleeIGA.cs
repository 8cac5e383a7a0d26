/*
 * Drives a melee weapon. SetIGADependencies gathers the melee data, puppet parts and
 * WeaponManager, attaches the blade damage component and sets the attack rate on the animator.
 * Update then polls input every frame, and a left-click fires the attack trigger and sets
 * CanDoDamage, while the blade receives this instance when it is initialized.
 */
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using UnityEngine;

public class MeleeIGA : IGA
{
    public MeleeDefaultData ProprietiesData;
    public MeleePuppet IGAPartsData;
    [HideInInspector]
    public WeaponPuppetParts weaponParts;
    [HideInInspector]
    public WeaponManager weaponManager;
    [HideInInspector]
    public bool CanDoDamage = false;

    /// <summary>
    /// These fixed values supply the attack rate and blade damage in place of values from the melee
    /// data component.
    /// </summary>
    public float AttackRateDEBUG = 1f;
    public float AttackDamageDEBUG = 100f;
    public bool ShouldUseEffect = true;
    public float DamageOverTime = 10f;
    public float EffectDuraction = 5f;
    private void Update()
    {
        HandleWeaponInputs();
    }

    public override void SetIGADependencies<T>(T dependencie_One)
    {
        // The argument is not read: every dependency is looked up here, so a WeaponManager must
        // exist in the scene.
        ProprietiesData = GetComponent<MeleeDefaultData>();
        IGAPartsData = GetComponent<MeleePuppet>();
        weaponManager = FindAnyObjectByType<WeaponManager>();
        weaponParts = weaponManager.gameManager.puppetManager.currentInstantiatePuppet.GetComponent<WeaponPuppetParts>();

        weaponManager.gameManager.puppetManager.currentInstantiatePuppet.GetComponent<WeaponPuppetParts>().SetParents(IGAPartsData.GripTransform,
            null, IGAPartsData.SupportGripTransform, null, null, null);

        InitializeWeaponEventsOnAnimator(AttackRateDEBUG);

        // When the puppet has no damage transform, a BladeDamage child is created under this
        // object and stored back, so the blade always has a host.
        if(IGAPartsData.DamageTransform != null)
        {
            IGAPartsData.DamageTransform.gameObject.AddComponent<BladeIGA>().InitializeBlade(AttackDamageDEBUG, DamageOverTime, EffectDuraction, this);
        }
        else
        {
            GameObject newBlade = new GameObject("BladeDamage");
            newBlade.transform.parent = transform;
            IGAPartsData.DamageTransform = newBlade.transform;
            IGAPartsData.DamageTransform.gameObject.AddComponent<BladeIGA>().InitializeBlade(AttackDamageDEBUG, DamageOverTime, EffectDuraction, this);
        }
    }

    public void HandleWeaponInputs()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            weaponParts.puppetAnimator.SetTrigger(weaponParts.MELEEATTACK_STRING);
            CanDoDamage = true;
        }
    }

    public void InitializeWeaponEventsOnAnimator(float AttackRate)
    {
        // Without an animator the attack rate is left unset.
        if (weaponParts.puppetAnimator == null)
            return;

        weaponParts.puppetAnimator.SetFloat(weaponParts.MELEEATTACKRATE_STRING, AttackRate);
    }
}
