/*
 * A damageable object with hit points: TakeDamage subtracts the amount times DamageMultiplier, and
 * ApplyDamageOverTime runs at most one timed damage coroutine at a time.
 */
using System.Collections;
using UnityEngine;

    public class Target : MonoBehaviour, IDamageable
    {
        
        public float TargetHP = 1000f;

        public float DamageMultiplier = 1;

        Coroutine damageOverTimeCouritine;

        public IEnumerator DamageOverTime(float damage, float timeToEnd)
        {
            // One tick lands per second and the first is immediate, so timeToEnd of 3 or 2.5 both
            // give three ticks.
            for (float elapsedTime = 0; elapsedTime < timeToEnd; elapsedTime++)
            {
                TakeDamage(damage);
                yield return new WaitForSeconds(1);
            }
            damageOverTimeCouritine = null;
        }
        public void ApplyDamageOverTime(float damage, float timeToEnd)
        {
            if (damageOverTimeCouritine == null)
            {
                damageOverTimeCouritine = StartCoroutine(DamageOverTime(damage, timeToEnd));
            }
        }

        public void TakeDamage(float amount)
        {
            TargetHP -= amount * DamageMultiplier;
        }
}
