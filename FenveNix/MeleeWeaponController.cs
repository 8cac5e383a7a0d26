/*
 * Triggers a melee attack animation on left click once the previous attack has been released,
 * setting animator speed from the attack rate times a weight-dependent modifier. Each frame it
 * refreshes those modifiers and the player speed value on NFTPreviewManager. DealDamage queries
 * colliders within one unit of the damage object and is the only place that re-enables attacking.
 * setWeaponParts assigns the grip, damage object and support grip from spawned parts.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Siccity.GLTFUtility;

public class MeleeWeaponController : MonoBehaviour
{
    [Header("Proprieties")]
    [SerializeField] private float Damage;
    [SerializeField] private float AttackRate;
    [SerializeField] private float Weight;
    [SerializeField] private float DamageModifier;
    [SerializeField] private float PlayerSpeedModifier;
    [SerializeField] private float AttackRateModifier;
    [SerializeField] private float MaxDurability;
    [SerializeField] private string Type;
    private float currentDamageModifier;
    private float currentAttackRateModifier;
    private bool canAttackAgain = true;


    [Header("Parts")]
    [SerializeField] private Transform grip;
    [SerializeField] private Transform DamageObject;
    [SerializeField] private Transform SupportGrip;
    [SerializeField] private Animator Animator;

    public void setWeaponProprieties()
    {
    }

    /// <summary>
    /// Works like the grenade version, with "(Clone)" stripped from each part name in place. Each
    /// of the three part-name cases assigns its own transform on a model-name match, other part
    /// names are ignored, and a later match overwrites an earlier one.
    /// </summary>
    public void setWeaponParts(List<GameObject> parts)
    {
        foreach(GameObject part in parts)
        {
            foreach (NftData.NFT_Objects obj in Save_Load.instance.currentData.listOfObjs)
            {
                part.name = part.name.Replace("(Clone)", "");
                switch (obj.ObjectPartName)
                {
                    case "Grip":
                        if (obj.modelName == part.name)
                        {
                            grip = part.transform;
                        }
                        break;
                    case "DamageObject":
                        if (obj.modelName == part.name)
                        {
                            DamageObject = part.transform;
                        }
                        break;
                    case "SupportGrip":
                        if (obj.modelName == part.name)
                        {
                            SupportGrip = part.transform;
                        }
                        break;
                }
            }
        }
    }
    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            // canAttackAgain stays false until DealDamage is called, so clicks before then do
            // nothing.
            if (canAttackAgain)
            {
                Animator.SetTrigger("Attack");
                // This uses the modifier set on the previous frame. For example, AttackRate 1.5
                // with modifier 2 gives speed 3, while weight off gives 1.5.
                Animator.speed = AttackRate * currentAttackRateModifier;
                canAttackAgain = false;
            }
        }

        // Here the neutral value is 1 rather than 0, because the attack-rate modifier multiplies
        // AttackRate instead of being added.
        if (NFTPreviewManager.instance.useWeight)
        {
            NFTPreviewManager.instance.PlayerSpeedModifierValue = PlayerSpeedModifier;
            currentDamageModifier = DamageModifier;
            currentAttackRateModifier = AttackRateModifier;
        }
        else
        {
            NFTPreviewManager.instance.PlayerSpeedModifierValue = 1;
            currentDamageModifier = 1;
            currentAttackRateModifier = 1;
        }
    }

    public void DealDamage()
    {
        float range = 1;
        // The one-unit radius matches the sphere drawn in OnDrawGizmos.
        foreach (Collider col in Physics.OverlapSphere(DamageObject.position, range))
        {
            if (col.GetComponent<Target>() != null)
            {
            }
        }
        canAttackAgain = true;
    }

    private void OnDrawGizmos()
    {
        float range = 1;
        // DamageObject must be assigned, because it is dereferenced for the gizmo.
        Gizmos.DrawWireSphere(DamageObject.position, range);
    }
}
