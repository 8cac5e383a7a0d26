using UnityEngine;

namespace FenveNix.NFTCommon.Puppets
{
    /// <summary>
    /// A Puppet representation of a melee weapon.
    /// </summary>
    public class MeleePuppet : ObjectPuppet
    {
        /// <summary>
        /// The melee weapon transform that damages when collides.
        /// </summary>
        public Transform DamageTransform;
        /// <summary>
        /// The place where the second hand will grip to this melee weapon.
        /// </summary>
        public Transform SupportGripTransform;
    }
}
