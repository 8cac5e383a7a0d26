/*
 * Drives a preview weapon. Update handles sway, right-button aiming, the ammo label, reload
 * triggering and weight modifiers, while FixedUpdate decays recoil and fires. Both skip all work
 * until AimPoint and BulletExit are set, which setWeaponParts can do from parts named in the
 * current save data. A shot casts rays from the camera in first person or from BulletExit
 * otherwise, spawns trails and bullet holes, adds recoil by Type and spends one round. An empty
 * magazine raises isReloading, Update then starts the reload animation, and Reload refills from a
 * reserve that Start makes infinite.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using FenveNix.NFTCommon.Components;

public class WeaponController : MonoBehaviour
{
    [Header("General")]
    [SerializeField] private bool isFristPerson;
    /// <summary>
    /// Origin and forward axis for first-person rays.
    /// </summary>
    [SerializeField] public Camera Camera;

    [Header("Weapon Parts")]
    [SerializeField] private Transform Mag;
    [SerializeField] private Transform AimPoint;
    /// <summary>
    /// Spawn point for trails and the muzzle effect, and the ray origin in third person.
    /// </summary>
    [SerializeField] private Transform BulletExit;

    [Header("Reference")]
    [SerializeField] private Transform Mag_Ref;

    [Header("Weapon Information")]
    [SerializeField] private float aimSpeed = 0.5f;
    /// <summary>
    /// Shots per second. Each shot sets the next allowed time to now plus 1/RateOfFire, so 15 gives
    /// about 0.067 s between shots.
    /// </summary>
    [SerializeField] private float RateOfFire = 15f;
    [SerializeField] private float WeaponDmg = 10f;
    /// <summary>
    /// Rays cast per shot, or per pellet for shotguns; ammo still drops by one per shot.
    /// </summary>
    [SerializeField] private int BulletsPerShot = 1;
    [SerializeField] private float WeaponRange = 10f;
    [SerializeField] private float ReloadSpeed = 10f;
    /// <summary>
    /// Copied into maxPerMagazine at Start, so it sets the magazine size.
    /// </summary>
    [SerializeField] private float AmmoCarry = 20f;


    /// <summary>
    /// Floats, so totalBullet can hold Mathf.Infinity. Reload moves rounds from totalBullet into
    /// inMagazine up to maxPerMagazine.
    /// </summary>
    [SerializeField] private float totalBullet, inMagazine, maxPerMagazine;

    [SerializeField] private float Weight;
    /// <summary>
    /// Percentage applied to recoil kicks while the preview manager uses weight; otherwise 100 is
    /// used.
    /// </summary>
    [SerializeField] private float RecoilModifier;
    /// <summary>
    /// Sent to NFTPreviewManager as the player speed value when weight is in use; otherwise 1 is
    /// sent.
    /// </summary>
    [SerializeField] private float PlayerSpeedModifier;
    [SerializeField] private float MaxDurability;
    [SerializeField] private bool isAutomatic;
    [SerializeField] private bool isScoped;
    /// <summary>
    /// Percent chance, 0 to 100, that a ray follows its aim exactly instead of being jittered.
    /// </summary>
    [SerializeField] private float Accuracy;
    /// <summary>
    /// Matched against fixed strings: "Shotgun" picks pellet firing, and the recoil branches use
    /// "Rifle", "SMG", "Pistol", "Shotgun" and "Sniper".
    /// </summary>
    [SerializeField] public string Type;

    /// <summary>
    /// The per-axis jitter bounds for inaccurate rays and the fixed pellet spread; Start overwrites
    /// all of them.
    /// </summary>
    public float deviationX, deviationY, deviationZ, deviationPellet;
    private float currentRecoilModifier, currentPlayerSpeedModifier;

    [SerializeField] public TextMeshProUGUI bulletsTxt;

    [Header("Recoil")]
    [SerializeField] Transform RecoilTransform;
    [SerializeField] Transform otherRecoilTransform;
    /// <summary>
    /// Per-axis kick size; depending on Type it feeds position recoil directly or rotation recoil
    /// scaled by 100.
    /// </summary>
    [SerializeField] private Vector3 RecoilKickBack;
    /// <summary>
    /// Return speed pulls the recoil target back to zero; recoil speed moves the transform toward
    /// that target.
    /// </summary>
    [SerializeField] float positionalReturnSpeed = 18, positionalRecoilSpeed = 8;


    [Header("Sway")]
    [SerializeField] float smooth;
    [SerializeField] float swayMultiplier;


    [Header("Effects")]
    [SerializeField] private TrailRenderer trail;
    [SerializeField] private ParticleSystem muzzle;
    [SerializeField] private GameObject bulletHole;
    /// <summary>
    /// Muzzle prefab instance under BulletExit, created once by CheckIfIsLoadedCorrect and played
    /// on every shot.
    /// </summary>
    private GameObject muzzleObj;

    Animator anim;
    /// <summary>
    /// Time.time before which Shoot ignores the trigger.
    /// </summary>
    float nextTimeToFire;
    bool isReloading;

    /// <summary>
    /// Recoil targets that RecoilValues adds to and doRecoil decays toward zero; currentRotation is
    /// the smoothed Euler angle applied to RecoilTransform.
    /// </summary>
    Vector3 positionalRecoil, rotationRecoil, currentRotation;
    RaycastHit hit;

    bool isAiming;

    Vector3 DefaultPosition;

    /// <summary>
    /// Set while the reload animation runs and cleared by Reload, blocking Shoot in between.
    /// </summary>
    private bool cantShoot = false;

    void Start()
    {
        anim = GetComponent<Animator>();
        deviationPellet = 0.025f;
        // The magazine size comes from AmmoCarry and the reserve is infinite, so every reload
        // fills the magazine completely.
        maxPerMagazine = AmmoCarry;
        totalBullet = Mathf.Infinity; inMagazine = maxPerMagazine;
        DefaultPosition = transform.localPosition;
        // These values replace whatever the Inspector held for aimSpeed and the deviations.
        aimSpeed = 6;
        deviationX = 0.05f;
        deviationY = deviationZ = deviationX;
        // Shows the full magazine on the label before the first Update.
        UIUpdate();
    }

    private bool CheckIfIsLoadedCorrect()
    {
        // Update and FixedUpdate both gate on this check. The muzzle instance is spawned on the
        // first success, and the null check keeps it to a single spawn even though this runs every
        // frame.
        if (AimPoint != null && BulletExit != null)
        {
            if (muzzleObj == null)
                muzzleObj = Instantiate(muzzle.gameObject, BulletExit.transform.position, Quaternion.identity, BulletExit.transform); 
            return true;
        }
        return false;
    }
    //for loaded weapons
    public void setWeaponParts(List<GameObject> parts)
    {
        // Each part is compared by model name against every entry in the current save data, and
        // the entry's ObjectPartName picks the slot. Magazine parts are reparented under Mag_Ref,
        // while aim point and bullet exit parts also need a DefaultModel component.
        foreach (GameObject currentpart in parts)
        {

            foreach (NftData.NFT_Objects obj in Save_Load.instance.currentData.listOfObjs)
            {
                // Instantiated objects carry a "(Clone)" suffix; stripping it lets the name equal
                // the saved modelName.
                currentpart.name = currentpart.name.Replace("(Clone)", "");
                switch (obj.ObjectPartName) 
                {
                    case "Magazine":
                        if (obj.modelName == currentpart.name)
                        {
                            Mag = currentpart.transform;
                            Mag.parent = Mag_Ref;
                        }                        
                        break;

                    case "AimPoint":
                        if (obj.modelName == currentpart.name && currentpart.GetComponent<DefaultModel>() != null)
                        {
                            AimPoint = currentpart.transform;
                        }
                        break;

                    case "BulletExit":
                        if (obj.modelName == currentpart.name && currentpart.GetComponent<DefaultModel>() != null)
                        {
                            BulletExit = currentpart.transform;
                        }
                        break;
                    // Barrel and grip entries fill no slot.
                    case "Barrel":
                        break;
                    case "Grip":
                        break;
                }
                // Collider and renderer removal runs whether or not the part matched a slot.
                if (currentpart.gameObject.GetComponent<BoxCollider>() != null)
                {
                    Destroy(currentpart.gameObject.GetComponent<BoxCollider>());
                }
                // DefaultModel parts keep their transform as a reference point but lose their
                // visible renderer.
                if (currentpart.GetComponent<DefaultModel>() != null)
                {
                    if (currentpart.GetComponent<MeshRenderer>() != null)
                    {
                        Destroy(currentpart.GetComponent<MeshRenderer>());

                    }
                    if (currentpart.GetComponent<MeshRenderer>() != null)
                    {
                        Destroy(currentpart.GetComponent<MeshFilter>());
                    }
                }                    
            }                
        }
    }
    public void setWeaponProprieties()
    {

    }
    private void doDamage(RaycastHit hit)
    {
        if (hit.transform.tag == "TargetCenter")
        {
            if (hit.transform.gameObject.GetComponent<Target>() != null)
            {
                Target script = hit.transform.gameObject.GetComponent<Target>();
            }
        }

        else if (hit.transform.tag == "TargetOutside")
        {
            if (hit.transform.gameObject.GetComponent<Target>() != null)
            {
                Target script = hit.transform.gameObject.GetComponent<Target>();
            }
        }
    }
    Vector3 Accuracy_Direction(Vector3 centerDirection)
    {
        // Random.Range with int arguments excludes the maximum, so chance is one of 0.01 to 0.99.
        // With Accuracy 70, the 69 values from 0.01 to 0.69 pass; Accuracy 100 always returns the
        // centre, and 0 never does.
        float chance = Random.Range(1, 100) / 100f;
        if (chance < Accuracy / 100)
        {           
            return centerDirection;
        }
        else
        {
            // Each axis gets its own uniform offset within plus or minus its deviation, so a unit
            // forward vector with 0.05 bounds shifts by up to 0.05 per axis.
            return centerDirection + new Vector3(Random.Range(-deviationX, deviationX), Random.Range(-deviationY, deviationY), Random.Range(-deviationZ, deviationZ));
        }
    }
    Vector3 ShotgunShoot(Vector3 center, int bulletNumber)
    {
        // Pellets 1 to 4 sit at the four diagonal corners in Y and Z; for example, pellet 2 adds
        // (0, 0.025, 0.025) with the default spread. Any other number returns the centre
        // unchanged.
        switch (bulletNumber)
        {
            case 1:
                return center + new Vector3(0, -deviationPellet, deviationPellet);
            case 2:
                return center + new Vector3(0, deviationPellet, deviationPellet);
            case 3:
                return center + new Vector3(0, -deviationPellet, -deviationPellet);
            case 4:
                return center + new Vector3(0, deviationPellet, -deviationPellet);
            default:
                return center;
        }
    }
    
    private void isShotgunShooting()
    {
        // Each of the four pellets gets its own trail and offset, and each pellet casts
        // BulletsPerShot rays; the whole shot still costs one round.
        int ShotgunBullets = 4;
        if (isFristPerson == true)
        {
            for (int i = 1; i <= ShotgunBullets; i++)
            {
                TrailRenderer trailEffect = Instantiate(trail, BulletExit.transform.position, Quaternion.identity, BulletExit);
                trailEffect.AddPosition(BulletExit.transform.position);
                muzzleObj.GetComponent<ParticleSystem>().Play();
                // First-person pellets spread around the camera's forward, so hits land where the
                // player looks.
                Vector3 aim = ShotgunShoot(Camera.gameObject.transform.TransformDirection(Vector3.forward), i);
                for (int shot = 1; shot <= BulletsPerShot; shot++)
                {
                    if (Physics.Raycast(Camera.transform.position, Accuracy_Direction(aim), out hit, WeaponRange))
                    {
                        Debug.DrawRay(Camera.transform.position, Accuracy_Direction(Camera.gameObject.transform.TransformDirection(Vector3.forward) * hit.distance), Color.green);
                        doDamage(hit);

                        // Holes sit 0.01 out along the surface normal, turned so their up axis
                        // matches it, and are parented to the scene object named BulletHole.
                        GameObject bullet = Instantiate(bulletHole, hit.point + hit.normal * 0.01f, Quaternion.FromToRotation(Vector3.up, hit.normal), GameObject.Find("BulletHole").transform);
                        // The trail has already recorded the muzzle point, so moving it to the hit
                        // draws the streak between them.
                        trailEffect.transform.position = hit.point;
                    }

                    else
                    {
                        Debug.DrawRay(Camera.transform.position, Accuracy_Direction(Camera.gameObject.transform.TransformDirection(Vector3.forward) * 1000), Color.red);
                        // A miss sends the trail 1000 units along the camera's forward.
                        trailEffect.transform.position = Camera.transform.position + Camera.gameObject.transform.TransformDirection(Vector3.forward) * 1000;
                    }
                }
            }
        }
        else
        {
            for (int i = 1; i <= ShotgunBullets; i++)
            {
                TrailRenderer trailEffect = Instantiate(trail, BulletExit.transform.position, Quaternion.identity, BulletExit);
                trailEffect.AddPosition(BulletExit.transform.position);
                muzzleObj.GetComponent<ParticleSystem>().Play();
                // Third-person pellets use BulletExit's local right axis as the barrel direction,
                // unlike the rifle path, which uses its forward axis.
                Vector3 aim = ShotgunShoot(BulletExit.gameObject.transform.TransformDirection(Vector3.right), i);
                for (int shot = 1; shot <= BulletsPerShot; shot++)
                {
                    if (Physics.Raycast(BulletExit.transform.position, Accuracy_Direction(aim), out hit, WeaponRange))
                    {
                        Debug.DrawRay(BulletExit.transform.position, Accuracy_Direction(BulletExit.gameObject.transform.TransformDirection(Vector3.right) * hit.distance), Color.green);
                        doDamage(hit);

                        GameObject bullet = Instantiate(bulletHole, hit.point + hit.normal * 0.01f, Quaternion.FromToRotation(Vector3.up, hit.normal), GameObject.Find("BulletHole").transform);
                        trailEffect.transform.position = hit.point;
                    }

                    else
                    {
                        Debug.DrawRay(BulletExit.transform.position, Accuracy_Direction(BulletExit.gameObject.transform.TransformDirection(Vector3.right) * 1000), Color.red);
                        trailEffect.transform.position = Camera.transform.position + Camera.gameObject.transform.TransformDirection(Vector3.forward) * 1000;
                    }
                }
            }
        }
        RecoilValues();
        // Fire timing, recoil and ammo update once per shot, after all pellets.
        nextTimeToFire = Time.time + 1f / RateOfFire;
        inMagazine--;

    }
    private void isRifleShooting()
    {
        // One trail and muzzle flash per shot; with several BulletsPerShot, the trail ends at the
        // last ray's result.
        TrailRenderer trailEffect = Instantiate(trail, BulletExit.transform.position, Quaternion.identity, BulletExit);
        trailEffect.AddPosition(BulletExit.transform.position);
        muzzleObj.GetComponent<ParticleSystem>().Play();
        if (isFristPerson == true)
        {
            for (int i = 1; i <= BulletsPerShot; i++)
            {
                // Each ray takes a fresh Accuracy_Direction roll.
                if (Physics.Raycast(Camera.transform.position, Accuracy_Direction(Camera.gameObject.transform.TransformDirection(Vector3.forward)), out hit, WeaponRange))
                {
                    Debug.DrawRay(Camera.transform.position, Accuracy_Direction(Camera.gameObject.transform.TransformDirection(Vector3.forward) * hit.distance), Color.green);
                    doDamage(hit);

                    GameObject bullet = Instantiate(bulletHole, hit.point + hit.normal * 0.01f, Quaternion.FromToRotation(Vector3.up, hit.normal), GameObject.Find("BulletHole").transform);
                    trailEffect.transform.position = hit.point;
                }

                else
                {
                    Debug.DrawRay(Camera.transform.position, Accuracy_Direction(Camera.gameObject.transform.TransformDirection(Vector3.forward) * 1000), Color.red);
                    trailEffect.transform.position = Camera.transform.position + Camera.gameObject.transform.TransformDirection(Vector3.forward) * 1000;
                }
            }
        }

        else
        {
            for (int i = 1; i <= BulletsPerShot; i++)
            {
                // Third person casts along BulletExit's own forward, so the part's orientation
                // decides the aim.
                if (Physics.Raycast(BulletExit.transform.position, Accuracy_Direction(BulletExit.gameObject.transform.TransformDirection(Vector3.forward)), out hit, WeaponRange))
                {
                    Debug.DrawRay(BulletExit.transform.position, Accuracy_Direction(BulletExit.gameObject.transform.TransformDirection(Vector3.forward) * hit.distance), Color.green);
                    doDamage(hit);

                    GameObject bullet = Instantiate(bulletHole, hit.point + hit.normal * 0.01f, Quaternion.FromToRotation(Vector3.up, hit.normal), GameObject.Find("BulletHole").transform);
                    trailEffect.transform.position = hit.point;
                }

                else
                {
                    Debug.DrawRay(BulletExit.transform.position, Accuracy_Direction(BulletExit.gameObject.transform.TransformDirection(Vector3.forward) * 1000), Color.red);
                    trailEffect.transform.position = BulletExit.transform.position + BulletExit.gameObject.transform.TransformDirection(Vector3.forward) * 1000;
                }
            }
        }
        RecoilValues();
        nextTimeToFire = Time.time + 1f / RateOfFire;
        inMagazine--;
    }
    void Shoot()
    {
        // Holding the left button keeps firing once per delay while rounds remain and no reload is
        // running.
        if (Input.GetMouseButton(0) && Time.time >= nextTimeToFire && inMagazine > 0 && cantShoot == false)
        {
            if (Type == "Shotgun")
            {
                isShotgunShooting();
            }
            else
            {
                isRifleShooting();
            }
        }

        // An empty magazine raises the reload flag, which Update turns into the reload animation
        // on its next frame.
        if (inMagazine == 0)
        {
            isReloading = true;            
        }
    }

    void Reload()
    {
        //Weapon Storage
        if (inMagazine == 0)
        {
            // From empty, the magazine takes a full load or whatever the reserve holds; a reserve
            // of 12 with a maximum of 20 loads 12 and leaves 0.
            if (totalBullet <= maxPerMagazine)
            {
                inMagazine = totalBullet; totalBullet = 0;
            }
            else
            {
                inMagazine = maxPerMagazine; totalBullet -= inMagazine;
            }
        }
        else if (inMagazine > 0 && inMagazine < maxPerMagazine)
        {
            // A partial magazine takes only the missing rounds: 7 of 20 with 50 in reserve needs
            // 13, leaving 20 loaded and 37 in reserve.
            float needed = maxPerMagazine - inMagazine;
            if (needed >= totalBullet)
            {
                inMagazine += totalBullet; totalBullet = 0;
            }
            else
            {
                totalBullet -= needed; inMagazine += needed;
            }
        }
        // Clearing these flags and the animator bool ends the state that ReloadAnimation set up
        // and lets Shoot fire again.
        isReloading = false;
        cantShoot = false;
        anim.SetBool("Reload", false);
    }

    public void RecoilValues()
    {
        // Adds a kick to the recoil targets, scaled by currentRecoilModifier as a percentage, so
        // 50 halves it. Rifle and SMG push position, Pistol and Shotgun rotate, and Sniper does
        // both; any other Type adds nothing.
        switch (Type)
        {
            case "Rifle":
                positionalRecoil += new Vector3(Random.Range(-RecoilKickBack.x, RecoilKickBack.x), -RecoilKickBack.y, -RecoilKickBack.z) * (currentRecoilModifier/100); break;
            case "SMG":
                positionalRecoil += new Vector3(Random.Range(-RecoilKickBack.x, RecoilKickBack.x), -RecoilKickBack.y, -RecoilKickBack.z) * (currentRecoilModifier / 100); break;
            case "Pistol":
                // Rotation kicks multiply RecoilKickBack by 100, so 0.05 becomes 5 degrees;
                // Pistol's random pitch comes from y, while Shotgun's comes from x.
                rotationRecoil += new Vector3(Random.Range((0), -RecoilKickBack.y * 100), -RecoilKickBack.x * 100, -RecoilKickBack.z * 100) * (currentRecoilModifier / 100); break;
            case "Shotgun":
                rotationRecoil += new Vector3(Random.Range((0), -RecoilKickBack.x * 100), -RecoilKickBack.y * 100, -RecoilKickBack.z * 100) * (currentRecoilModifier / 100); break;
            case "Sniper":
                positionalRecoil += new Vector3(Random.Range(0, 0), -RecoilKickBack.y, -RecoilKickBack.z) * (currentRecoilModifier / 100); 
                rotationRecoil += new Vector3(Random.Range((0), -RecoilKickBack.x * 100), -RecoilKickBack.y * 100, -RecoilKickBack.z * 100) * (currentRecoilModifier / 100);  break;

        }
    }

    void Sway()
    {
        // Raw mouse deltas become a target tilt: vertical motion pitches around X and horizontal
        // motion yaws around Y, both scaled by swayMultiplier.
        float mouseX = Input.GetAxisRaw("Mouse X") * swayMultiplier;

        Quaternion rotationX = Quaternion.AngleAxis(-(Input.GetAxisRaw("Mouse Y") * swayMultiplier), Vector3.right);
        Quaternion rotationY = Quaternion.AngleAxis(mouseX, Vector3.up);

        Quaternion targetrotation = rotationX * rotationY;
        
            // The target is absolute, not accumulated, so with no mouse movement the weapon eases
            // back to its rest rotation at rate smooth.
            transform.localRotation = Quaternion.Slerp(transform.localRotation, targetrotation, smooth * Time.deltaTime);
       
    }

    public void ReloadAnimation()
    {   
        // Update calls this every frame while isReloading is set or R is held, so the flags,
        // animator bool and speed are reapplied until Reload clears them.
        cantShoot = true;
        isReloading = true;
        anim.SetBool("Reload", true);
        anim.speed = ReloadSpeed;

    }
    void Update()
    {

        if (CheckIfIsLoadedCorrect())
        {
            if (isFristPerson==true)
            {
                Sway();
                // Aiming follows the right button: set while it is held and cleared on the frame
                // it is released.
                if (Input.GetKey(KeyCode.Mouse1))
                {
                    isAiming = true;

                }
                else if(Input.GetKeyUp(KeyCode.Mouse1))
                {
                    isAiming = false;
                }
            }

            UIUpdate();
            // R forces a reload at any magazine count; Reload leaves a full magazine unchanged.
            if (isReloading == true || Input.GetKey(KeyCode.R))
            {
                ReloadAnimation();
            }
            
            // With the manager's weight option on, this weapon's speed and recoil modifiers apply;
            // otherwise neutral values, speed 1 and recoil 100 percent, are sent every frame.
            if (NFTPreviewManager.instance.useWeight)
            {
                NFTPreviewManager.instance.PlayerSpeedModifierValue = PlayerSpeedModifier;
                currentRecoilModifier = RecoilModifier;
            }
            else
            {
                NFTPreviewManager.instance.PlayerSpeedModifierValue = 1;
                currentRecoilModifier = 100;
            }
               
        }

    }
    void UIUpdate()
    {
        // Shows the loaded count over an infinity sign, matching the unlimited reserve set in
        // Start.
        bulletsTxt.text = inMagazine.ToString() + "/" + "\u221E";
    }
    void FixedUpdate()
    {
        // Recoil and firing run on the physics step, so fire-rate checks happen at fixed intervals
        // and Time.deltaTime inside them is the fixed step.
        if (CheckIfIsLoadedCorrect())
        {
            doRecoil();
            Shoot();
        }
    }
    void doRecoil()
    {
        // Each branch first decays the recoil target toward zero, then moves the real transform
        // toward that target, giving a fast kick and a smooth return.
        switch (Type)
        {
            case "Pistol":
                rotationRecoil = Vector3.Lerp(rotationRecoil, Vector3.zero, positionalReturnSpeed * Time.deltaTime);
                currentRotation = Vector3.Slerp(currentRotation, rotationRecoil, positionalRecoilSpeed * Time.deltaTime);
                RecoilTransform.localRotation = Quaternion.Euler(currentRotation); break;
            case "Shotgun":
                rotationRecoil = Vector3.Lerp(rotationRecoil, Vector3.zero, positionalReturnSpeed * Time.deltaTime);
                currentRotation = Vector3.Slerp(currentRotation, rotationRecoil, positionalRecoilSpeed * Time.deltaTime);
                RecoilTransform.localRotation = Quaternion.Euler(currentRotation); break;
            case "Sniper":
                rotationRecoil = Vector3.Lerp(rotationRecoil, Vector3.zero, positionalReturnSpeed * Time.deltaTime);
                currentRotation = Vector3.Slerp(currentRotation, rotationRecoil, positionalRecoilSpeed * Time.deltaTime);
                // Sniper drives both: rotation on RecoilTransform and position on
                // otherRecoilTransform.
                RecoilTransform.localRotation = Quaternion.Euler(currentRotation);
                positionalRecoil = Vector3.Lerp(positionalRecoil, Vector3.zero, positionalReturnSpeed * Time.deltaTime);
                otherRecoilTransform.transform.localPosition = Vector3.Slerp(otherRecoilTransform.transform.localPosition, positionalRecoil, positionalRecoilSpeed * Time.deltaTime);
                break;
            // Rifle, SMG and any other Type use positional recoil on RecoilTransform.
            default:
                positionalRecoil = Vector3.Lerp(positionalRecoil, Vector3.zero, positionalReturnSpeed * Time.deltaTime);
                RecoilTransform.transform.localPosition = Vector3.Slerp(RecoilTransform.transform.localPosition, positionalRecoil, positionalRecoilSpeed * Time.deltaTime);
                break;
        }
    }
}
