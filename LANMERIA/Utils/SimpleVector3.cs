/*
 * A plain float triple that Json.NET writes with lower-case x, y and z keys, with explicit casts
 * to and from Unity's Vector3.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace LANMERIA.Utils
{
    public class SimpleVector3
    {
        [JsonProperty("x")] public float X { get; set; }

        [JsonProperty("y")] public float Y { get; set; }

        [JsonProperty("z")] public float Z { get; set; }

        public SimpleVector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public SimpleVector3(Vector3 vector)
        {
            X = vector.x;
            Y = vector.y;
            Z = vector.z;
        }

        /// <summary>
        /// Gives the same result as the Vector3 constructor above. Because the cast is explicit, it
        /// has to be written out, as in (SimpleVector3)transform.position.
        /// </summary>
        public static explicit operator SimpleVector3(Vector3 originalVector)
        {
            return new SimpleVector3(originalVector.x, originalVector.y, originalVector.z);
        }

        public static explicit operator Vector3(SimpleVector3 simpleVector)
        {
            return new Vector3(simpleVector.X, simpleVector.Y, simpleVector.Z);
        }
    }
}
