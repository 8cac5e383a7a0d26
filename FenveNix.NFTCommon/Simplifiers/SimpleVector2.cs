/*
 * A plain class with public settable X and Y and an empty constructor, so a serializer can create
 * it and fill it property by property.
 */
using UnityEngine;

namespace FenveNix.NFTCommon.Simplifiers
{
    /// <summary>
    /// Serializable stand-in for Vector2, converting both ways implicitly.
    /// </summary>
    public class SimpleVector2
    {
        public float X { get; set; }
        public float Y { get; set; }

        public SimpleVector2() { }

        public SimpleVector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static implicit operator SimpleVector2(Vector2 vector) => new SimpleVector2(vector.x, vector.y);

        /// <summary>
        /// X and Y are read from the instance, so it must not be null.
        /// </summary>
        public static implicit operator Vector2(SimpleVector2 vector) => new Vector2(vector.X, vector.Y);
    }
}
