/*
 * Builds a cone mesh in code, uses it as the contact volume for a flame, and damages IDamageable
 * objects inside it while the owning weapon is burning fuel. InitializeFlame stores the weapon,
 * manager and damage values, builds the mesh, hands it to the MeshCollider, and then sizes the
 * flame and smoke emitters to the same cone. OnTriggerStay reads that state on each contact step,
 * and OnTriggerExit clears the per-collider popup timer that OnTriggerStay keeps.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer), typeof(ParticleSystem))]
public class Flames : MonoBehaviour
{

    /// <summary>
    /// These are defaults until InitializeFlame replaces height and radius; segments is never
    /// changed and sets how many sides the cone has.
    /// </summary>
    private float height = 5f;
    private float radius = 1f;
    private int segments = 20;




    bool ShouldUseEffect;
    float EffectDuraction, DamageOverTime;
    float WeaponDamage;

    private Mesh mesh;
    private MeshCollider coneCollider;
    private ParticleSystem flameParticles;

    public ParticleSystem SmokeParticles;
    private ParticleSystem.ShapeModule shapeModule, SmokeshapeModule;
    private ParticleSystem.MainModule mainModule, SmokemainModule;

    FlametrowerIGA weapon;

    WeaponManager weaponManager;

    // Next time a damage popup may be shown for each collider in the cone.
    private readonly Dictionary<Collider, float> nextPopupTime = new Dictionary<Collider, float>();


    public void InitializeFlame(float h, float r, float damage, float damageOverTime, float duraction, bool useEffect, FlametrowerIGA father, WeaponManager manager)
    {
        weaponManager = manager;
        weapon = father;

        radius = r;
        height = h;

        WeaponDamage = damage;
        DamageOverTime = damageOverTime;
        EffectDuraction = duraction;
        ShouldUseEffect = useEffect;

        flameParticles = GetComponent<ParticleSystem>();

        // The mesh must exist before SetupCollider, which hands it to the collider.
        GenerateCone();
        SetupCollider();

        // Particle modules write through to their systems, so setting fields on these struct
        // values changes the emitters.
        shapeModule = flameParticles.shape;
        mainModule = flameParticles.main;

        SmokeshapeModule = SmokeParticles.shape;
        SmokemainModule = SmokeParticles.main;

        // This is the cone's half-angle, so particles spread to the mesh edge: radius 1 and height
        // 5 give atan(0.2), about 11.3 degrees.
        float particleAngle = Mathf.Atan(radius / height) * Mathf.Rad2Deg;
        shapeModule.angle = particleAngle;
        SmokeshapeModule.angle = particleAngle;

        mainModule.startSpeed = height;
        SmokemainModule.startSpeed = height;
    }
    void OnValidate()
    {
        GenerateCone();
    }

    void GenerateCone()
    {
        mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;

        Vector3[] vertices = new Vector3[segments + 2];
        int[] triangles = new int[segments * 6];

        // Vertex 0 is the tip at the local origin, vertices 1..segments form the rim at z =
        // height, and the last vertex is the rim centre; 20 segments give 22 vertices.
        vertices[0] = new Vector3(0, 0, 0);
        float angleStep = 2 * Mathf.PI / segments;

        for (int i = 0; i < segments; i++)
        {
            float angle = i * angleStep;
            float z = Mathf.Cos(angle) * radius;
            float x = Mathf.Sin(angle) * radius;
            Vector3 point = new Vector3(x, -z, 0);
            // At angle 0 the first rim point is (0, -radius, height).
            vertices[i + 1] = point + new Vector3(0, 0, height);
        }

        vertices[segments + 1] = new Vector3(0, 0, 0) + new Vector3(0, 0, height);

        // The first half of the index array holds the side triangles from the tip to each rim
        // edge; (i + 1) % segments wraps the last edge back to rim vertex 1.
        for (int i = 0; i < segments; i++)
        {
            triangles[i * 3] = 0;
            triangles[i * 3 + 1] = (i + 1) % segments + 1;
            triangles[i * 3 + 2] = i + 1;
        }

        // The second half is a fan from the rim centre that closes the base, with each edge listed
        // in reverse order so it faces the other way; 20 segments give 40 triangles.
        for (int i = 0; i < segments; i++)
        {
            int offset = segments * 3;
            triangles[offset + i * 3] = segments + 1;
            triangles[offset + i * 3 + 1] = i + 1;
            triangles[offset + i * 3 + 2] = (i + 1) % segments + 1;
        }

        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
    }


    void SetupCollider()
    {
        // A MeshCollider must be on this object; with the generated mesh, contacts match the drawn
        // cone.
        coneCollider = GetComponent<MeshCollider>();
        coneCollider.sharedMesh = mesh;
    }

    void OnTriggerStay(Collider other)
    {
        if (weapon.isUsingFuel == false)
        {
            return;
        }


        if (other.transform.gameObject.GetComponent<IDamageable>() != null)
        {
            IDamageable Target = other.transform.gameObject.GetComponent<IDamageable>();

            // This is called on every contact step; whether repeated calls stack is up to the
            // IDamageable implementation.
            if(ShouldUseEffect)
            {
                Target.ApplyDamageOverTime(DamageOverTime,EffectDuraction);
            }

            // Fires on every physics step of contact; damage is scaled to a per-second rate and the
            // popup shows at most once per second for each target.
            float nextTime;
            if (!nextPopupTime.TryGetValue(other, out nextTime) || Time.time >= nextTime)
            {
                nextPopupTime[other] = Time.time + 1f;
                GameObject popUp = Instantiate(weaponManager.DamagePopupPrefab);
                popUp.GetComponent<DamagePopup>().UpdateText(WeaponDamage.ToString());
                popUp.transform.position = new Vector3(other.transform.position.x,other.transform.position.y, other.transform.position.z -0.1f);
            }


            // In this physics callback deltaTime is the fixed step, so damage 10 at a 0.02 s step
            // deals 0.2 per step, or 10 per second.
            Target.TakeDamage(WeaponDamage * Time.deltaTime);
        }
    }

    void OnTriggerExit(Collider other)
    {
        // A target that leaves and comes back gets a popup at once.
        nextPopupTime.Remove(other);
    }



}
