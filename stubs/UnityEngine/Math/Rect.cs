// Stand-in for UnityEngine.Rect (the Unity engine is not available here): the members the project calls.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    public partial struct Rect : IEquatable<Rect>, IFormattable
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

        /// <summary>
        /// These edge properties are read-only here; in Unity xMin, xMax, yMin and yMax can also be
        /// set, which moves that edge and keeps the opposite edge in place.
        /// </summary>
        [JsonIgnore] public float xMin => x;
        [JsonIgnore] public float xMax => x + width;
        [JsonIgnore] public float yMin => y;
        [JsonIgnore] public float yMax => y + height;
        [JsonIgnore] public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
        [JsonIgnore] public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
        [JsonIgnore] public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);

        public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
        public static bool operator !=(Rect a, Rect b) => !(a == b);

        public bool Equals(Rect other) => x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height);
        public override bool Equals(object other) => other is Rect r && Equals(r);
        /// <summary>
        /// HashCode.Combine is seeded per process, so hashes differ between runs, unlike Unity's,
        /// which are built from the fields' float hash codes.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(x, y, width, height);

        public override string ToString() => ToString(null, null);
        public string ToString(string format) => ToString(format, null);
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) format = "F2";
            formatProvider ??= CultureInfo.InvariantCulture;
            return $"(x:{x.ToString(format, formatProvider)}, y:{y.ToString(format, formatProvider)}, width:{width.ToString(format, formatProvider)}, height:{height.ToString(format, formatProvider)})";
        }
    }
}
