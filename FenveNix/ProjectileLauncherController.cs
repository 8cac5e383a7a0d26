/*
 * Drives a launcher weapon that fires physics projectiles, switching between a rocket mode and a
 * grenade mode by the Type string. Update sways the weapon in first person, refreshes the ammo
 * text, starts reloads and copies weight modifiers from NFTPreviewManager. FixedUpdate reads the
 * fire button, spawns projectiles, flags a reload when the magazine is empty, and eases recoil
 * back. ReloadAnimation blocks firing until Reload runs; nothing here calls Reload, so something
 * outside this class must call it to refill the magazine and clear the flags.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ProjectileLauncherController : MonoBehaviour
{
    public bool isFristPerson;

    [Header("Proprieties")]
    [SerializeField] private float Damage;
    [SerializeField] private float FireRate;
    [SerializeField] private float BulletPerShoot;
    [SerializeField] private float ReloadSpeed;
    [SerializeField] private float TimeToDetonate;
    [SerializeField] private float MaxDurability;
    [SerializeField] private float Range;
    [SerializeField] private float Weight;
    [SerializeField] private float ReloadSpeedModifier;
    /// <summary>
    /// Rewritten every frame in Update: ReloadSpeedModifier when weight is in use, otherwise 1.
    /// ReloadAnimation multiplies it into the animator speed.
    /// </summary>
    private float currentReloadSpeedModifier;
    [SerializeField] private float PlayerSpeedModifier;
    [SerializeField] private float AmmoInMagazine;
    [SerializeField] private float positionalReturnSpeed = 18;
    [SerializeField] private float positionalRecoilSpeed = 8;
    [SerializeField] private Vector3 RecoilKickBack;
    [SerializeField] public string Type;

    [Header("Weapon Parts")]
    [SerializeField] private Transform Barrel;
    [SerializeField] private Transform BarrelRef;
    [SerializeField] private Transform Grip;
    [SerializeField] private Transform Mag;
    [SerializeField] private Transform MagRef;
    [SerializeField] private Transform AimPoint;
    [SerializeField] private Transform RecoilTransform;
    [SerializeField] private Transform otherRecoilTransform;
    [SerializeField] private Transform GlPosition;

    private Vector3 positionalRecoil;
    private Vector3 rotationRecoil;
    private Vector3 currentRotation;
    [SerializeField] private float AmmoCarry = float.PositiveInfinity;
    /// <summary>
    /// Reload subtracts from this reserve. Infinity minus any finite count stays infinity, so the
    /// default reserve never runs out.
    /// </summary>
    [SerializeField] private float totalBullet = float.PositiveInfinity;
    /// <summary>
    /// Earliest Time.time at which the next shot may fire. Each shot sets it to now plus
    /// 1/FireRate, so FireRate 2 gives a 0.5 s gap. With FireRate 0, 1/0 is positive infinity and
    /// no later shot passes the check.
    /// </summary>
    private float nextTimeToFire = 0;

    [Header("Sway")]
    [SerializeField] private float smooth;
    [SerializeField] private float swayMultiplier;
    [SerializeField] private float inMagazine;
    private float maxPerMagazine;
    private bool isReloading;
    /// <summary>
    /// Set by ReloadAnimation and cleared only in Reload, so firing stays blocked for the whole
    /// reload.
    /// </summary>
    private bool cantShoot;

    [SerializeField] private Animator animator;
    [SerializeField] private GameObject projectileBullet;
    [SerializeField] public TextMeshProUGUI bulletsTxt;

    public void setWeaponProprieties()
    {
       
    }

    /// <summary>
    /// Each part is matched against every saved record. A slot is filled when the part's name
    /// equals the record's modelName under that record's part category, and a later matching record
    /// overwrites an earlier one.
    /// </summary>
    public void setWeaponParts(List<GameObject> parts)
    {
        foreach (GameObject part in parts)
        {
            foreach (var obj in Save_Load.instance.currentData.listOfObjs)
            {
                // Instantiate appends "(Clone)" to copies, so stripping it lets "BarrelA(Clone)"
                // compare equal to a saved "BarrelA". Repeating the strip inside the inner loop
                // changes nothing after the first pass.
                part.name = part.name.Replace("(Clone)", "");
                switch (obj.ObjectPartName)
                {
                    case "Barrel":
                        if (obj.modelName == part.name)
                        {
                            Barrel = part.transform;
                            // BarrelRef takes the chosen barrel's local pose.
                            BarrelRef.localPosition = Barrel.localPosition;
                            BarrelRef.localRotation = Barrel.localRotation;
                        }
                        break;
                    case "Grip":
                        if (obj.modelName == part.name)
                        {
                            Grip = part.transform;
                        }
                        break;
                    case "Magazine":
                        if (obj.modelName == part.name)
                        {
                            Mag = part.transform;
                            if (Type == "Grenade Launcher")
                            {
                                // Assigning parent through the property keeps the magazine's world
                                // pose while moving it under MagRef.
                                Mag.parent = MagRef;
                            }
                        }
                        break;
                    case "Aim Point":
                        if (obj.modelName == part.name)
                        {
                            AimPoint = part.transform;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    private void Start()
    {
        inMagazine = AmmoInMagazine;
        maxPerMagazine = AmmoInMagazine;
        // Only the third-person grenade launcher gets this fixed local pose for GlPosition.
        if (Type == "Grenade Launcher" && !isFristPerson)
        {
            GlPosition.transform.localPosition = new Vector3(0.029f, -0.129f, 0.015f);
            GlPosition.transform.localRotation = new Quaternion(-0.6031139f, -0.36515912f, -0.36729205f, 0.6066374f);
        }
    }
    private void Update()
    {
        if (isFristPerson)
        {
            Sway();
        }
        UIUpdate();
        // A reload runs while the flag is set, for example by FixedUpdate on an empty magazine, or
        // while R is held. ReloadAnimation is re-applied every frame with the same values.
        if (isReloading || Input.GetKey(KeyCode.R))
        {
            ReloadAnimation();
        }
        // When weight is off, both modifiers fall back to the neutral value 1.
        if (NFTPreviewManager.instance.useWeight){
            NFTPreviewManager.instance.PlayerSpeedModifierValue = PlayerSpeedModifier;
            currentReloadSpeedModifier = ReloadSpeedModifier;
        }
        else{
            NFTPreviewManager.instance.PlayerSpeedModifierValue = 1;
            currentReloadSpeedModifier = 1;
        }
    }


    private void FixedUpdate()
    {
        // The button is read as held, so holding it fires repeatedly, limited by nextTimeToFire. A
        // Type other than the two named strings fires nothing.
        if (Input.GetMouseButton(0) && Time.time >= nextTimeToFire && inMagazine > 0 && !cantShoot)
        {
            switch (Type)
            {
                case "Rocket Launcher":
                    isRocketLauncherShoot();
                    break;
                case "Grenade Launcher":
                    isGrenadeLauncher();
                    break;
            }
        }

        // Each shot subtracts exactly 1, so a magazine that starts at a whole number reaches
        // exactly 0.
        if (inMagazine == 0)
        {
            isReloading = true;
        }

        doRecoil();
    }

    private void UIUpdate()
    {
        // Shows only the magazine count; the reserve is always displayed as the infinity sign.
        bulletsTxt.text = inMagazine.ToString() + "/" + "∞";
    }

    public void ReloadAnimation()
    {
        cantShoot = true;
        isReloading = true;
        animator.SetBool("Reload", true);
        // Scales the whole animator. For example, ReloadSpeed 1.5 with modifier 0.8 plays at 1.2x
        // speed.
        animator.speed = ReloadSpeed * currentReloadSpeedModifier;
    }

    /// <summary>
    /// An empty magazine takes a full load, or the whole reserve if that is smaller. A partly
    /// filled one is topped up by the shortfall. For example, with max 4, 1 loaded and 10 in
    /// reserve, the shortfall of 3 leaves 4 loaded and 7 in reserve. A full magazine changes no
    /// ammo and only clears the flags.
    /// </summary>
    public void Reload()
    {
        if (inMagazine == 0)
        {
            if (totalBullet <= maxPerMagazine)
            {
                inMagazine = totalBullet;
                totalBullet = 0;
            }
            else
            {
                inMagazine = maxPerMagazine;
                totalBullet -= inMagazine;
            }
        }
        else if (inMagazine > 0 && inMagazine < maxPerMagazine)
        {
            float bulletsToCompleteMag = maxPerMagazine - inMagazine;

            if (bulletsToCompleteMag >= totalBullet)
            {
                inMagazine += totalBullet;
                totalBullet = 0;
            }
            else
            {
                totalBullet -= bulletsToCompleteMag;
                inMagazine += bulletsToCompleteMag;
            }
        }
        isReloading = false;
        cantShoot = false;
        animator.SetBool("Reload", false);
    }

    private void isGrenadeLauncher()
    {
        animator.SetBool("isRocket", false);
        if (isFristPerson)
        {
            // A grenade spawns at the barrel's pose with gravity on, takes its fuse time and
            // damage, and gets an impulse of 25 along the barrel's forward axis. The third-person
            // path below does the same.
            GameObject bullet = Instantiate(projectileBullet, Barrel.position, Barrel.rotation);
            Rigidbody rb = bullet.GetComponent<Rigidbody>();
            rb.isKinematic = false;
            rb.useGravity = true;
            Projectile p = bullet.GetComponent<Projectile>();
            p.isGL = true;
            p.TimeToExplode = TimeToDetonate;
            p.Damage = Damage;
            rb.AddForce(Barrel.transform.forward.normalized * 25, ForceMode.Impulse);

            RecoilValues();
            // The shot, the cooldown and the magazine decrement happen together, so each call
            // spends exactly one round.
            nextTimeToFire = Time.time + (1 / FireRate);
            inMagazine -= 1;
            return;
        }
        GameObject bullet2 = Instantiate(projectileBullet, Barrel.position, Barrel.rotation);
        Rigidbody rb2 = bullet2.GetComponent<Rigidbody>();
        rb2.isKinematic = false;
        rb2.useGravity = true;
        Projectile p2 = bullet2.GetComponent<Projectile>();
        p2.isGL = true;
        p2.TimeToExplode = TimeToDetonate;
        p2.Damage = Damage;
        rb2.AddForce(Barrel.transform.forward.normalized * 25, ForceMode.Impulse);

        RecoilValues();
        nextTimeToFire = Time.time + (1 / FireRate);
        inMagazine -= 1;

    }
    private void isRocketLauncherShoot()
    {
        animator.SetBool("isRocket", true);
        if (isFristPerson)
        {
            // A rocket has gravity off, so it flies straight along the barrel with an impulse of
            // 100.
            GameObject bullet = Instantiate(projectileBullet, Barrel.position, Barrel.rotation);
            Rigidbody rb = bullet.GetComponent<Rigidbody>();
            rb.isKinematic = false;
            rb.useGravity = false;
            Projectile p = bullet.GetComponent<Projectile>();
            p.isGL = false;
            rb.AddForce(Barrel.transform.forward.normalized * 100, ForceMode.Impulse);
            RecoilValues();
            nextTimeToFire = Time.time + (1 / FireRate);
            inMagazine -= 1;
            return;
        }
        GameObject rocket = Instantiate(projectileBullet, Barrel.position, Barrel.rotation);
        Rigidbody rb2 = rocket.GetComponent<Rigidbody>();
        rb2.isKinematic = false;
        rb2.useGravity = false;
        rb2.AddForce(Barrel.transform.forward.normalized * 100, ForceMode.Impulse);
        RecoilValues();
        nextTimeToFire = Time.time + (1 / FireRate);
        inMagazine -= 1;

    }

    /// <summary>
    /// Adds each shot's kick into the recoil accumulators, which doRecoil later decays. First
    /// person kicks along negative y and z with a random x. Third person maps the kick onto x and y
    /// and randomises z. Rotation kicks are scaled by 100 to act as Euler degrees.
    /// </summary>
    private void RecoilValues()
    {
        switch (Type)
        {
            case "Rocket Launcher":
                if (isFristPerson)
                {
                    positionalRecoil += new Vector3(Random.Range(-RecoilKickBack.x, RecoilKickBack.x), -RecoilKickBack.y, -RecoilKickBack.z);
                }
                else
                {
                    positionalRecoil += new Vector3(-RecoilKickBack.y, RecoilKickBack.z, Random.Range(-RecoilKickBack.x, RecoilKickBack.x));
                }
                break;
            case "Grenade Launcher":
                if (isFristPerson)
                {
                    positionalRecoil += new Vector3(Random.Range(-RecoilKickBack.x, RecoilKickBack.x), -RecoilKickBack.y, -RecoilKickBack.z);
                    rotationRecoil += new Vector3(Random.Range(-RecoilKickBack.z * 100, -RecoilKickBack.x * 100), -RecoilKickBack.y * 100, -RecoilKickBack.x * 100);
                }
                else
                {
                    positionalRecoil += new Vector3(-RecoilKickBack.y, RecoilKickBack.z, Random.Range(-RecoilKickBack.x, RecoilKickBack.x));
                    rotationRecoil += new Vector3(Random.Range(-RecoilKickBack.x * 100, -RecoilKickBack.x * 100), -RecoilKickBack.y * 100, -RecoilKickBack.z * 100);
                }
                break;
        }
    }

    /// <summary>
    /// Each fixed step first decays the accumulator toward zero, then moves the transform part of
    /// the way toward it. Rockets use position only and grenades use rotation only. Time.deltaTime
    /// here is the fixed step: with return speed 18 and a 0.02 s step, 36% of the remaining recoil
    /// is removed each step.
    /// </summary>
    private void doRecoil()
    {
        switch (Type)
        {
            case "Rocket Launcher":
                positionalRecoil = Vector3.Lerp(positionalRecoil, Vector3.zero, positionalReturnSpeed * Time.deltaTime);
                RecoilTransform.transform.localPosition = Vector3.Slerp(RecoilTransform.transform.localPosition, positionalRecoil, positionalRecoilSpeed * Time.deltaTime);//simula recuo
                break;
            case "Grenade Launcher":
                rotationRecoil = Vector3.Lerp(rotationRecoil, Vector3.zero, positionalReturnSpeed * Time.deltaTime);
                currentRotation = Vector3.Slerp(currentRotation, rotationRecoil, positionalRecoilSpeed * Time.deltaTime);
                RecoilTransform.localRotation = Quaternion.Euler(currentRotation);
                break;
        }
    }

    /// <summary>
    /// The target rotation is built from the raw mouse delta, with pitch inverted. When the mouse
    /// stops, the target becomes identity and the weapon eases back to rest at the rate set by
    /// smooth.
    /// </summary>
    private void Sway()
    {
        float mouseX = Input.GetAxisRaw("Mouse X") * swayMultiplier;
        Quaternion pitch = Quaternion.AngleAxis(-(Input.GetAxisRaw("Mouse Y") * swayMultiplier), Vector3.right);
        Quaternion yaw = Quaternion.AngleAxis(mouseX, Vector3.up);
        Quaternion target = pitch * yaw;
        transform.localRotation = Quaternion.Slerp(transform.localRotation, target, smooth * Time.deltaTime);
    }
}
