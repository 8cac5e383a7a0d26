// Stand-in for UnityEngine.AnimationCurve, Keyframe and Gradient (the Unity engine is not available here): keys in memory, evaluated with Hermite and linear blends.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public partial struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public partial class AnimationCurve
    {
        private Keyframe[] keyframes;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])keyframes.Clone();
            set => keyframes = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray();
        }

        public int length => keyframes.Length;
        public Keyframe this[int index] => keyframes[index];

        public int AddKey(float time, float value)
        {
            keys = keyframes.Append(new Keyframe(time, value)).ToArray();
            // Unity leaves the curve unchanged and returns -1 when a key at this time already
            // exists. Here the new key is added as a second key at that time. Because the sort is
            // stable, the index returned is that of the older key.
            return Array.FindIndex(keyframes, k => k.time == time);
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);

        // Clamped outside the keys; cubic Hermite between two keys.
        public float Evaluate(float time)
        {
            if (keyframes.Length == 0) return 0f;
            if (time <= keyframes[0].time) return keyframes[0].value;
            if (time >= keyframes[keyframes.Length - 1].time) return keyframes[keyframes.Length - 1].value;
            int i = Array.FindIndex(keyframes, k => k.time > time) - 1;
            Keyframe a = keyframes[i], b = keyframes[i + 1];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
                   + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }

    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public partial struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public partial struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public partial class Gradient
    {
        private GradientColorKey[] colorKeyValues = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] alphaKeyValues = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; }
        public GradientColorKey[] colorKeys { get => (GradientColorKey[])colorKeyValues.Clone(); set => colorKeyValues = value.OrderBy(k => k.time).ToArray(); }
        public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])alphaKeyValues.Clone(); set => alphaKeyValues = value.OrderBy(k => k.time).ToArray(); }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color c = Blend(colorKeyValues.Select(k => (k.time, (Vector4)k.color)).ToArray(), time);
            c.a = Blend(alphaKeyValues.Select(k => (k.time, new Vector4(k.alpha, 0f, 0f, 0f))).ToArray(), time).x;
            return c;
        }

        private Vector4 Blend((float time, Vector4 value)[] keys, float time)
        {
            if (keys.Length == 0) return Vector4.zero;
            int next = Array.FindIndex(keys, k => k.time >= time);
            if (next < 0) return keys[keys.Length - 1].value;
            if (next == 0 || mode == GradientMode.Fixed) return keys[next].value;
            var (t0, v0) = keys[next - 1];
            var (t1, v1) = keys[next];
            return v0 + (v1 - v0) * ((time - t0) / (t1 - t0));
        }
    }
}
