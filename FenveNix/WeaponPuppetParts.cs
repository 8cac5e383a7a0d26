/*
 * Anchor rig for a weapon puppet: public transforms mark the grip, support grip, slide, magazine,
 * trigger and blade, and SetParents reparents matching model parts under them. Awake hides the
 * MeshRenderer on each direct child, Start caches the Animator, and Reload raises ReloadWeapon for
 * its listeners. The string fields hold animator parameter names.
 */
using LANMERIA.Data;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class WeaponPuppetParts : PuppetPartsInformation
{
    public Transform PuppetHeight;

    [Header("Base Parts")]
    public Transform Grip;
    public Transform SupportGrip;

    [Header("Other Parts")]
    public Transform Slider;
    public Transform Mag;
    public Transform Trigger;

    [Header("Melee Parts")]
    public Transform BladePart;

    [Header("Weapon Behaviours")]
    public UnityEvent ReloadWeapon = new UnityEvent();

    public Animator puppetAnimator;
    [HideInInspector] public string RELOAD_STRING = "Reload";
    [HideInInspector] public string RELOADSPEED_STRING = "ReloadSpeed";
    [HideInInspector] public string MELEEATTACK_STRING = "AttackMelee";
    [HideInInspector] public string MELEEATTACKRATE_STRING = "AttackRateSpeed";

    private void Awake()
    {
        // Iterating a Transform visits only its direct children, so meshes deeper in the hierarchy
        // stay visible.
        foreach(Transform child in transform)
        {
            if(child.GetComponent<MeshRenderer>() != null)
            {
                child.GetComponent<MeshRenderer>().enabled = false;
            }
        }
    }

    void Start()
    {
        // RequireComponent guarantees an Animator here; this overwrites any inspector assignment.
        puppetAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// A part is moved only when both it and its anchor exist; others keep their parent. Setting
    /// parent keeps world position, so parts stay where they are rather than snapping to the
    /// anchor.
    /// </summary>
    public void SetParents(Transform GripRef = null, Transform SliderRef = null, Transform SupportGripRef = null, Transform MagRef = null, Transform TriggerRef = null , Transform BladePartRef = null)
    {
        if(GripRef != null && Grip != null)
        {
            GripRef.parent = this.Grip;
        }

        if (SliderRef != null && Slider != null)
        {
            SliderRef.parent = this.Slider;
        }

        if (SupportGripRef != null && SupportGrip != null)
        {
            SupportGripRef.parent = this.SupportGrip;
        }

        if (MagRef != null && Mag != null)
        {
            MagRef.parent = this.Mag;
        }

        if (TriggerRef != null && Trigger != null)
        {
            TriggerRef.parent = this.Trigger;
        }

        if (BladePartRef != null && BladePart != null)
        {
            BladePartRef.parent = this.BladePart;
        }
    }

    public void Reload()
    {
        ReloadWeapon.Invoke();
    }
}
