using UnityEngine;

namespace FenveNix.NFTCommon.Puppets
{
    /// <summary>
    /// Defines a simple pistol weapon puppet.
    /// </summary>
    public class PistolPuppet : ObjectPuppet
    {
        /// <summary>
        /// The transform responsible for managing the pistol mechanics.
        /// </summary>
        public Transform SlideTransform;
        /// <summary>
        /// The transform holding the bullet and acting as the reloading thing.
        /// </summary>
        public Transform MagazineTransform;
        /// <summary>
        /// The weapon's barrel transform.
        /// </summary>
        public Transform BarrelTransform;
        /// <summary>
        /// The point where bullets leave the pistol.
        /// </summary>
        public Transform BulletExitTransform;
        /// <summary>
        /// The aiming point of the pistol where the ray will start to the 'front' direction.
        /// </summary>
        public Transform AimPointTransform;
        /// <summary>
        /// This pistol's support grip transform point.
        /// </summary>
        public Transform SupportGripTransform;
        /// <summary>
        /// The point where every shell is expelled.
        /// </summary>
        public Transform ShellExitTransform;
    }
}
