/*
 * Passes a Reload call on this object to the assigned launcher controller.
 */
using UnityEngine;

public class ProjectileAnimationRef : MonoBehaviour
{
    public ProjectileLauncherController projectile;

    public void Reload()
    {
       projectile.Reload();
    }
}
