using UnityEngine;
using UnityEngine.Animations;

/// <summary>
/// This class helps multiple GameObjects
/// act as one, by allowing control of one
/// GameObject to move the position of the other.
/// </summary>
public class LinkedGameObject : MonoBehaviour
{
    /// <summary>
    /// The GameObject to which this class is linked.
    /// </summary>
    public GameObject LinkedObject { get; private set; }

    /// <summary>
    /// Random ID given in Start only when the scene is not being loaded; a loaded object keeps the
    /// ID restored into this field.
    /// </summary>
    public int objID;
    private ParentConstraint _parentConstraint;
    private ScaleConstraint _scaleConstraint;
    public int SiblingIndex;

    private void Start()
    {
        if (!Save_Load.instance.isLoaded) objID = Random.Range(0, 999999999);
    }

    /// <summary>
    /// Links this GameObject to another one, so that it
    /// will move and rotate according to that GameObject.
    /// LinkedObject must not be null!
    /// </summary>
    /// <param name="linkedObject">The GameObject to link to.</param>
    /// <param name="linkedObjectMaterial">The material to apply to this GameObject.</param>
    public void LinkToObject(GameObject linkedObject, Material linkedObjectMaterial = null)
    {
        // Mesh, collider and renderer copies are added only when the linked object has a
        // MeshFilter; otherwise this object stays empty but is still constrained.
        if (linkedObject.TryGetComponent(out MeshFilter meshFilter))
        {
            var newMeshFilter = gameObject.AddComponent<MeshFilter>();
            var newMeshCollider = gameObject.AddComponent<MeshCollider>();

            // The collider shares the same mesh asset as the linked object, so raycasts hit the
            // same shape the linked object shows.
            newMeshFilter.sharedMesh = newMeshCollider.sharedMesh = meshFilter.sharedMesh;

            if (linkedObject.TryGetComponent(out MeshRenderer meshRenderer))
            {
                var newMeshrenderer = gameObject.AddComponent<MeshRenderer>();

                // One slot per source material keeps submesh count aligned; every slot gets the
                // same material, which may be null when none is passed.
                var materials = new Material[meshRenderer.materials.Length];
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i] = linkedObjectMaterial;
                }

                newMeshrenderer.materials = materials;
                // Shadows and probes are off so the overlay copy does not cast or receive lighting
                // on top of the original.
                newMeshrenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                newMeshrenderer.receiveShadows = false;
                newMeshrenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
                newMeshrenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            }
        }

        LinkedObject = linkedObject;
        // Layer 6 sets which cameras and raycasts see this copy; masks elsewhere depend on this
        // index.
        gameObject.layer = 6;
        // Scale is copied before the constraints become active, so the starting scale matches the
        // linked object.
        transform.localScale = linkedObject.transform.localScale;
        ConstraintToLinkedObject();
    }

    /// <summary>
    /// Removes the attached Game Object.
    /// </summary>
    /// <param name="destroyLinkedObject">Determines whether or not to remove the gameObject that this GameObject is connected to</param>
    public void Destroy(bool destroyLinkedObject = true)
    {
        // Unity's overloaded bool check also treats an already destroyed linked object as absent.
        if (destroyLinkedObject && LinkedObject)
        {
            Object.Destroy(LinkedObject);
        }
        Object.Destroy(gameObject);
    }

    // Adding the ParentConstraint & ScaleConstraint components to this GameObject
    void Awake()
    {
        // Constraints are created in Awake so they exist before LinkToObject is called on a
        // freshly added component.
        _parentConstraint = gameObject.AddComponent<ParentConstraint>();
        _scaleConstraint = gameObject.AddComponent<ScaleConstraint>();
    }

    private void ConstraintToLinkedObject()
    {
        // Without a linked object no sources are added and both constraints stay inactive.
        if (!LinkedObject) return;

        // Each call adds a further source, so linking twice gives two weighted sources.
        _parentConstraint.AddSource(new ConstraintSource
        {
            sourceTransform = LinkedObject.transform,
            weight = 1f,
        });
        _parentConstraint.constraintActive = true;

        _scaleConstraint.AddSource(new ConstraintSource
        {
            sourceTransform = LinkedObject.transform,
            weight = 1f
        });
        _scaleConstraint.constraintActive = true;
    }

}
