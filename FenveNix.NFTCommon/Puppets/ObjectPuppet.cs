using UnityEngine;

namespace FenveNix.NFTCommon.Puppets
{
    /// <summary>
    /// Contains all transforms inside a asset.
    /// Provides complete access to all parts of an asset once it's in game.
    /// </summary>
    public class ObjectPuppet : MonoBehaviour
    {
        /// <summary>
        /// The transform where the object is gripped.
        /// </summary>
        public Transform GripTransform;
    }
}
