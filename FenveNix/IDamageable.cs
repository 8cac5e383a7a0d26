/// <summary>
/// Declares two damage entry points: an immediate amount, and an amount with a time to end.
/// </summary>
public interface IDamageable
{
    void TakeDamage(float damageAmount);
    void ApplyDamageOverTime(float amount, float timeToEnd);
}
