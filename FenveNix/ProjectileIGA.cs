/*
 * Runtime behaviour of a projectile, configured once by InitializeProjectileInformation. A zero
 * TimeToExplode marks impact detonation; otherwise Update counts down and explodes on a timer,
 * except for throwables, which act only on collision. Explosion spawns optional visual and sound
 * objects, damages each IDamageable collider in ExplosionRadius through NearbyObjects, then
 * destroys the projectile. A throwable instead damages what it hits directly, then deals area
 * damage to others around it. Any projectile still present after 30 seconds is destroyed.
 */
using UnityEngine;

public class ProjectileIGA : MonoBehaviour
{
    float TimeToActivateEffect;
    float ExplosionRadius;
    float EffectDuration;
    float DamageEffect;
    float DamageOverTime;
    float MaxExplosionTimer = 30f;

    GameObject EffectPrefab;
    bool hasExploded;
    float countdown;

    AudioSource audiosource;
    AudioClip clip;

    ProjectileType projectileType;

    float DamageInAreaRadius;
    float DamageInArea;

    bool ExplodeOnImpact;

    WeaponManager weaponManager;

    public void InitializeProjectileInformation(WeaponManager weaponmanager, ProjectileType type, float damage, float damageOverTime, float effectTimer, float ExplosionRadius, float damageInAreaRadius = 0, float damageInArea = 0, float effectDuration = 1, float TimeToExplode = 0, GameObject EffectVisualPrefab = null, AudioClip effectSound = null)
    {
        TimeToActivateEffect = effectTimer;
        this.ExplosionRadius = ExplosionRadius;
        EffectDuration = effectDuration;
        EffectPrefab = EffectVisualPrefab;
        DamageEffect = damage;
        DamageOverTime = damageOverTime;
        clip = effectSound;
        countdown = TimeToExplode;
        audiosource = gameObject.AddComponent<AudioSource>();
        projectileType = type;
        DamageInAreaRadius = damageInAreaRadius;
        DamageInArea = damageInArea;
        weaponManager = weaponmanager; 

        // For example, TimeToExplode 0 means detonate on impact, while 2.5 means a 2.5 s countdown
        // in Update.
        if (TimeToExplode == 0)
        {
            ExplodeOnImpact = true;
        }
        else
        {
            ExplodeOnImpact = false;
        }

        // Lifetime cap: a projectile that never detonates is removed after MaxExplosionTimer
        // seconds.
        Destroy(transform.gameObject, MaxExplosionTimer);
    }

    void Update()
    {
        // Throwables and impact-fused rockets and grenades skip the countdown and act only in
        // OnCollisionEnter.
        if (projectileType == ProjectileType.Throwable)
        {
            return;
        }

        if (projectileType == ProjectileType.RocketLauncher && ExplodeOnImpact)
        {
            return;
        }

        if (projectileType == ProjectileType.GrenadeLauncher && ExplodeOnImpact)
        {
            return;
        }

        // hasExploded blocks a second detonation. The countdown uses Time.deltaTime, so it pauses
        // while timeScale is 0.
        if (!hasExploded)
        {
            countdown -= Time.deltaTime;

            if (countdown <= 0)
            {
                Explosion();
                hasExploded = true;
                return;
            }
        }
    }

    void Explosion()
    {
        if (EffectPrefab != null)
        {
            GameObject explosionObj = Instantiate(EffectPrefab, transform.position, Quaternion.identity);
            // Scales the effect by the radius; radius 3 makes it three times its prefab size.
            explosionObj.transform.localScale *= ExplosionRadius;
            // The prefab needs a ParticleSystem on its root, which emits a single particle.
            explosionObj.GetComponent<ParticleSystem>().Emit(1);
            Destroy(explosionObj, 5f);
        }

        if (clip != null)
        {
            // The sound gets its own object, so it keeps playing after the projectile is
            // destroyed; that object is removed after clip.length seconds.
            GameObject gameObjectwithAudio = Instantiate(new GameObject(), transform.position, Quaternion.identity);
            AudioSource audioInstance = gameObjectwithAudio.AddComponent<AudioSource>();
            audioInstance.PlayOneShot(clip);
            audioInstance.spatialBlend = 1;

            Destroy(gameObjectwithAudio.gameObject, clip.length);
        }

        // Area damage is centred on the projectile's current position.
        NearbyObjects();
        Destroy(gameObject);
    }

    private void NearbyObjects()
    {
        // Each collider counts on its own, and only an IDamageable on the collider's own
        // GameObject is found, not one on a parent.
        Collider[] ColliderInSphere = Physics.OverlapSphere(transform.position, ExplosionRadius);

        foreach (Collider col in ColliderInSphere)
        {
            if (col.transform.gameObject.GetComponent<IDamageable>() != null)
            {
                IDamageable damagedObject = col.transform.gameObject.GetComponent<IDamageable>();
                damagedObject.TakeDamage(DamageEffect);
                damagedObject.ApplyDamageOverTime(DamageOverTime, EffectDuration);
                GameObject _damagePopup = Instantiate(weaponManager.DamagePopupPrefab);
                // The popup sits 0.2 units along negative world z from the target.
                _damagePopup.transform.position = col.transform.position - (new Vector3(0, 0, 0.2f));
            }
        }
    }
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, ExplosionRadius);
    }

    void OnCollisionEnter(Collision collision)
    {
        // A throwable acts once; hasExploded ignores later bounces.
        if (projectileType == ProjectileType.Throwable && !hasExploded)
        {
            hasExploded = true;
            Transform damageTransform = null;
            if (collision.transform.gameObject.GetComponent<IDamageable>() != null)
            {
                IDamageable damagedObject = collision.transform.gameObject.GetComponent<IDamageable>();
                damagedObject.TakeDamage(DamageEffect);
                damagedObject.ApplyDamageOverTime(DamageOverTime, EffectDuration);
                GameObject _damagePopup = Instantiate(weaponManager.DamagePopupPrefab);
                _damagePopup.transform.position = collision.transform.position;
                // After a direct hit the projectile lingers for 3 s; after a miss only the 30 s
                // cap removes it.
                Destroy(this.gameObject, 3f);
                damageTransform = collision.transform;
            }
            // Area damage runs on both hit and miss. Passing the struck transform keeps the direct
            // target from being hit twice.
            DealDamageInArea(transform.position, DamageInArea, damageTransform);
        }
        // Rockets explode on any collision, even with a timer set.
        if (projectileType == ProjectileType.RocketLauncher)
        {
            Explosion();
            hasExploded = true;
        }
        // Timed grenades bounce until Update's countdown fires.
        if (projectileType == ProjectileType.GrenadeLauncher && ExplodeOnImpact)
        {
            Explosion();
            hasExploded = true;
        }
    }

    /// <summary>
    /// Deals instantDamage, with no damage over time, to each IDamageable collider within
    /// DamageInAreaRadius of centerPosition, and shows a popup for each. When alreadyDidDamage is
    /// given, only a collider whose transform equals it exactly is skipped.
    /// </summary>
    public void DealDamageInArea(Vector3 centerPosition, float instantDamage, Transform alreadyDidDamage)
    {
        Collider[] ColliderInSphere = Physics.OverlapSphere(centerPosition, DamageInAreaRadius);

        foreach (Collider col in ColliderInSphere)
        {
            if (alreadyDidDamage != null)
            {
                if (col.transform != alreadyDidDamage && col.transform.gameObject.GetComponent<IDamageable>() != null)
                {
                    IDamageable damagedObject = col.transform.gameObject.GetComponent<IDamageable>();
                    damagedObject.TakeDamage(instantDamage);
                    GameObject _damagePopup = Instantiate(weaponManager.DamagePopupPrefab);
                    _damagePopup.transform.position = col.transform.position;
                    Debug.Log(col.transform.name + " took damage in area Damage");
                }
            }
            else
            {
                if (col.transform.gameObject.GetComponent<IDamageable>() != null)
                {
                    IDamageable damagedObject = col.transform.gameObject.GetComponent<IDamageable>();
                    damagedObject.TakeDamage(instantDamage);
                    GameObject _damagePopup = Instantiate(weaponManager.DamagePopupPrefab);
                    _damagePopup.transform.position = col.transform.position;
                    Debug.Log(col.transform.name + " took damage in area Damage");
                }
            }


        }
    }
}
