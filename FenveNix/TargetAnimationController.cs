/*
 * Applies AnimationSpeed to the assigned Animator once at start, when one is assigned.
 */
using UnityEngine;

public class TargetAnimationController : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private float AnimationSpeed;

    private void Start()
    {
        if (animator != null)
        {
            animator.speed = AnimationSpeed;
        }
        
    }
}
