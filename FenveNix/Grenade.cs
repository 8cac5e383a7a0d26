using UnityEngine;

/// <summary>
/// A thrown grenade. When its fuse runs out it shows its effect sphere for the effect duration and
/// damages everything damageable within its radius, the damage falling off with distance along the
/// damage curve; then it is removed.
/// </summary>
public class Grenade : MonoBehaviour
{
    public float Damage;
    public AnimationCurve DmgCurve;
    public float Radius;
    public GameObject RadiusSphere;
    public float effectDuration;
    public string type;
    public float timeToDetonate = 3f;

    private float _timer;

    private void Update()
    {
        _timer += Time.deltaTime;
        if (_timer >= timeToDetonate)
        {
            Explode();
        }
    }

    private void Explode()
    {
        if (RadiusSphere != null)
        {
            GameObject explosion = Instantiate(RadiusSphere, transform.position, transform.rotation);
            if (explosion.TryGetComponent(out Effect effect))
            {
                effect.isGrenade = true;
                effect.MaxSize = Radius;
                effect.Type = type;
            }
            Destroy(explosion, effectDuration);
        }

        foreach (Collider hit in Physics.OverlapSphere(transform.position, Radius))
        {
            IDamageable damageable = hit.GetComponent<IDamageable>();
            if (damageable == null)
            {
                continue;
            }

            // The curve is read from 0 at the centre to 1 at the edge of the radius.
            float distance = Vector3.Distance(transform.position, hit.transform.position);
            float falloff = DmgCurve != null && Radius > 0f ? DmgCurve.Evaluate(distance / Radius) : 1f;
            damageable.TakeDamage(Damage * falloff);
        }

        Destroy(gameObject);
    }
}
