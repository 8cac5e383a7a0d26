// Stand-in for UnityEngine.AudioClip (the Unity engine is not available here): interleaved float samples in memory; nothing is played.
using System;

namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        private float[] data = new float[0];

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        // samples counts frames per channel, so the clip holds samples * channels floats.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("Length, channels and frequency must be positive.");
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        // offsetSamples is in frames; the copy wraps around the end of the clip.
        public bool GetData(float[] target, int offsetSamples)
        {
            if (target == null || data.Length == 0) return false;
            for (int i = 0; i < target.Length; i++) target[i] = data[(offsetSamples * channels + i) % data.Length];
            return true;
        }

        public bool SetData(float[] source, int offsetSamples)
        {
            if (source == null || data.Length == 0) return false;
            for (int i = 0; i < source.Length; i++) data[(offsetSamples * channels + i) % data.Length] = source[i];
            return true;
        }
    }
}
