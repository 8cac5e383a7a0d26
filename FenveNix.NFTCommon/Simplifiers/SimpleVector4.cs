using System.Globalization;
using UnityEngine;

namespace FenveNix.NFTCommon.Simplifiers
{
    /// <summary>
    /// Serializable stand-in for Vector4, also taking a Quaternion's x, y, z and w.
    /// </summary>
    public class SimpleVector4
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }

        public SimpleVector4() { }

        public SimpleVector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public static implicit operator SimpleVector4(Vector4 vector) => new SimpleVector4(vector.x, vector.y, vector.z, vector.w);

        public static implicit operator Vector4(SimpleVector4 vector) => new Vector4(vector.X, vector.Y, vector.Z, vector.W);

        public static implicit operator SimpleVector4(Quaternion quaternion) => new SimpleVector4(quaternion.x, quaternion.y, quaternion.z, quaternion.w);

        /// <summary>
        /// "(x, y, z, w)" with invariant decimals, the text QuaternionSerializer parses back.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}, {3})", X, Y, Z, W);
        }
    }
}
