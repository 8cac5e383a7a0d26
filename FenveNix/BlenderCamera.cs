using UnityEngine;

/// <summary>
/// Editor camera in the manner of a 3D modelling tool: it keeps the selected object as its target,
/// and focusing moves the camera to look at an object from a set distance.
/// </summary>
public class BlenderCamera : MonoBehaviour
{
    [SerializeField] private float focusDistance = 3f;

    public Transform Target { get; private set; }

    /// <summary>
    /// A null target clears it.
    /// </summary>
    public void ChangeTarget(Transform target)
    {
        Target = target;
    }

    /// <summary>
    /// Keeps the view direction and moves back from the object until its bounds fit the focus distance.
    /// </summary>
    public void FocusOnObject(Transform target)
    {
        if (target == null)
        {
            return;
        }

        Target = target;
        Vector3 center = target.position;
        float distance = focusDistance;
        if (target.TryGetComponent(out Renderer renderer))
        {
            center = renderer.bounds.center;
            distance = Mathf.Max(focusDistance, renderer.bounds.extents.magnitude * 2f);
        }

        transform.position = center - transform.forward * distance;
        transform.LookAt(center);
    }
}
