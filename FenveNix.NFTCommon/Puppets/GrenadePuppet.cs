using UnityEngine;

namespace FenveNix.NFTCommon.Puppets
{
    /// <summary>
    /// An NFT weapon puppet that defined how the grenade is represented in game.
    /// </summary>
    public class GrenadePuppet : ThrowablePuppet
    {
        /// <summary>
        /// The movable support grip transform destination.
        /// </summary>
        public Transform SupportGripTransform;
    }
}
