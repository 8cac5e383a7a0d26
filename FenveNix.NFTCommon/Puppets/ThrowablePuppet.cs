using UnityEngine;

namespace FenveNix.NFTCommon.Puppets
{
    /// <summary>
    /// The base class for a throwable weapon.
    /// </summary>
    public class ThrowablePuppet : ObjectPuppet
    {
    }
}
