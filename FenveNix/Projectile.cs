/*
 * Checks each frame for colliders within Radius. On any hit it spawns RadiusSphere with its
 * Effect's MaxSize set to 6, makes its Rigidbody kinematic, queries a 6-unit sphere for Target
 * components and destroys itself. In GL mode that check only begins once the timer reaches
 * TimeToExplode seconds.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public bool isGL;
    public GameObject RadiusSphere;
    public float Radius = 0.2f; 
    public float TimeToExplode;
    public float Damage;
    private float timer;

    // Start is called before the first frame update
    void Start()
    {
        // The sphere collider ends up enabled only in GL mode with a TimeToExplode of at least 1,
        // because the second check overrides the first. For example, isGL with 0.5 leaves it
        // disabled.
        if (isGL)
        {
            this.GetComponent<SphereCollider>().enabled = true;
        }
        else
        {
            this.GetComponent<SphereCollider>().enabled = false;
        }

        if (TimeToExplode < 1)
        {
            this.GetComponent<SphereCollider>().enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(!isGL)
        {
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, Radius);
            if (hitColliders.Length != 0)
            {
            GameObject explo = Instantiate(RadiusSphere, transform.position, transform.rotation);
                explo.GetComponent<Effect>().MaxSize = 6;
            GetComponent<Rigidbody>().isKinematic = true;
            Collider[] colls = Physics.OverlapSphere(transform.position, 6f);

                if (colls.Length != 0)
                {
                    foreach (var coll in colls)
                    {
                        if (coll.GetComponent<Target>() != null)
                        {
                        }
                    }
                }
            GameObject.Destroy(gameObject);
            }
        }
        else
        {
            // The timer keeps running past TimeToExplode, so once it has expired the projectile
            // detonates on the first frame that finds an overlap.
            timer += Time.deltaTime;
            if(timer >= TimeToExplode)
            {
                Collider[] hitColliders = Physics.OverlapSphere(transform.position, Radius);
                if (hitColliders.Length != 0)
                {
                    GameObject explo = Instantiate(RadiusSphere, transform.position, transform.rotation);
                    explo.GetComponent<Effect>().MaxSize = 6;
                    GetComponent<Rigidbody>().isKinematic = true;
                    Collider[] colls = Physics.OverlapSphere(transform.position, 6f);

                    if (colls.Length != 0)
                    {
                        foreach (var coll in colls)
                        {
                            if (coll.GetComponent<Target>() != null)
                            {
                            }
                        }
                    }
                    GameObject.Destroy(gameObject);
                }
            }
        }
        
    }

    /// <summary>
    /// Draws the contact radius in the Scene view only; it has no effect on play.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, Radius);
    }
}
