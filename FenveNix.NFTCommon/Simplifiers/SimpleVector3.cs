using System.Xml.Serialization;
using UnityEngine;

namespace FenveNix.NFTCommon.Simplifiers
{
    /// <summary>
    /// The SDK's JSON vector (x, y, z) with a parameterless constructor for the deserializers and
    /// implicit conversions to and from Vector3.
    /// The XML name sets it apart from the base class for SimpleMesh's XmlSerializer.
    /// </summary>
    [XmlType("Vector3")]
    public class SimpleVector3 : LANMERIA.Utils.SimpleVector3
    {
        public SimpleVector3() : base(0f, 0f, 0f) { }

        public SimpleVector3(float x, float y, float z) : base(x, y, z) { }

        public static implicit operator SimpleVector3(Vector3 vector) => new SimpleVector3(vector.x, vector.y, vector.z);

        public static implicit operator Vector3(SimpleVector3 vector) => new Vector3(vector.X, vector.Y, vector.Z);
    }
}
