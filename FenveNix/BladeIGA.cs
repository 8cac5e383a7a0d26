/*
 * Turns a blade object into a trigger hitbox. InitializeBlade stores the hit values and adds a
 * trigger BoxCollider. When something enters the trigger and the owning MeleeIGA allows damage, an
 * IDamageable target takes instant damage plus damage over time.
 */
using UnityEngine;

public class BladeIGA : MonoBehaviour
{
    float AttackDamageValue;
    float DamageOverTimeValue;
    float EffectDuractionValue;
    MeleeIGA fatherIGA;

    public void InitializeBlade(float Damage, float DmgOverTime, float Duraction, MeleeIGA father)
    {
        AttackDamageValue = Damage;
        DamageOverTimeValue = DmgOverTime;
        fatherIGA = father;
        EffectDuractionValue = Duraction;
        // The collider is added here, so trigger hits can start only after InitializeBlade has
        // run.
        gameObject.AddComponent<BoxCollider>().isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (fatherIGA.CanDoDamage)
        {
            if (other.transform.gameObject.GetComponent<IDamageable>() != null)
            {
                IDamageable damagedOject = other.transform.gameObject.GetComponent<IDamageable>();
                damagedOject.TakeDamage(AttackDamageValue);
                damagedOject.ApplyDamageOverTime(DamageOverTimeValue, EffectDuractionValue);
                // Clearing the owner's flag limits a hit to the first damageable target; further
                // hits wait until CanDoDamage is true again.
                fatherIGA.CanDoDamage = false;
            }
        }
    }
}
