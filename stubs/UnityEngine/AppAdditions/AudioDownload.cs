// Stand-in for Unity's audio download (UnityWebRequestMultimedia.GetAudioClip, DownloadHandlerAudioClip, AudioType; the Unity
// engine is not available here): the downloaded bytes are decoded into an AudioClip's samples, WAV (PCM) directly, MP3
// through NLayer and Ogg Vorbis through NVorbis.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
}

namespace UnityEngine.Networking
{
    public static partial class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, "GET", new DownloadHandlerAudioClip(uri, audioType), null);
    }

    public partial class DownloadHandlerAudioClip : DownloadHandler
    {
        private readonly string uri;
        private readonly AudioType audioType;

        public AudioClip audioClip { get; private set; }

        public DownloadHandlerAudioClip(string uri, AudioType audioType)
        {
            this.uri = uri;
            this.audioType = audioType;
        }

        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;

        protected override void ReceiveContent(byte[] received)
        {
            AudioType type = audioType != AudioType.UNKNOWN ? audioType : Detect(received);
            try
            {
                float[] samples;
                int channels, frequency;
                switch (type)
                {
                    case AudioType.WAV: samples = DecodeWav(received, out channels, out frequency); break;
                    case AudioType.MPEG: samples = DecodeMp3(received, out channels, out frequency); break;
                    case AudioType.OGGVORBIS: samples = DecodeOgg(received, out channels, out frequency); break;
                    // AIFF and the tracker formats (MOD, IT, S3M, XM) end here with an error and
                    // no clip, although Unity's DownloadHandlerAudioClip decodes them.
                    default: error = "Unsupported audio type"; return;
                }
                AudioClip clip = AudioClip.Create(Path.GetFileNameWithoutExtension(uri ?? ""), Math.Max(1, samples.Length / channels), channels, frequency, false);
                clip.SetData(samples, 0);
                audioClip = clip;
            }
            catch (Exception e)
            {
                error = "Audio could not be decoded: " + e.Message;
            }
        }

        private static AudioType Detect(byte[] data)
        {
            if (data.Length >= 12 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF" && Encoding.ASCII.GetString(data, 8, 4) == "WAVE") return AudioType.WAV;
            if (data.Length >= 4 && Encoding.ASCII.GetString(data, 0, 4) == "OggS") return AudioType.OGGVORBIS;
            return AudioType.MPEG;
        }

        // PCM WAV, 8/16/24/32-bit integer or 32-bit float.
        private static float[] DecodeWav(byte[] data, out int channels, out int frequency)
        {
            channels = 0; frequency = 0;
            int bits = 0, format = 0;
            for (int pos = 12; pos + 8 <= data.Length;)
            {
                string id = Encoding.ASCII.GetString(data, pos, 4);
                int size = BitConverter.ToInt32(data, pos + 4);
                int body = pos + 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToInt16(data, body);
                    channels = BitConverter.ToInt16(data, body + 2);
                    frequency = BitConverter.ToInt32(data, body + 4);
                    bits = BitConverter.ToInt16(data, body + 14);
                }
                else if (id == "data")
                {
                    int bytesPerSample = bits / 8;
                    int count = Math.Min(size, data.Length - body) / bytesPerSample;
                    var samples = new float[count];
                    for (int i = 0; i < count; i++)
                    {
                        int at = body + i * bytesPerSample;
                        samples[i] = format == 3 && bits == 32 ? BitConverter.ToSingle(data, at)
                            : bits == 8 ? (data[at] - 128) / 128f
                            : bits == 16 ? BitConverter.ToInt16(data, at) / 32768f
                            : bits == 24 ? ((data[at] | data[at + 1] << 8 | (sbyte)data[at + 2] << 16)) / 8388608f
                            : BitConverter.ToInt32(data, at) / 2147483648f;
                    }
                    return samples;
                }
                pos = body + size + (size & 1);
            }
            throw new InvalidDataException("No WAV data chunk");
        }

        private static float[] DecodeMp3(byte[] data, out int channels, out int frequency)
        {
            using var mpeg = new NLayer.MpegFile(new MemoryStream(data));
            channels = mpeg.Channels;
            frequency = mpeg.SampleRate;
            return ReadAll((buffer, count) => mpeg.ReadSamples(buffer, 0, count));
        }

        private static float[] DecodeOgg(byte[] data, out int channels, out int frequency)
        {
            using var vorbis = new NVorbis.VorbisReader(new MemoryStream(data), true);
            channels = vorbis.Channels;
            frequency = vorbis.SampleRate;
            return ReadAll((buffer, count) => vorbis.ReadSamples(buffer, 0, count));
        }

        private static float[] ReadAll(Func<float[], int, int> read)
        {
            var all = new List<float>();
            var buffer = new float[16384];
            int n;
            while ((n = read(buffer, buffer.Length)) > 0)
                for (int i = 0; i < n; i++) all.Add(buffer[i]);
            return all.ToArray();
        }
    }
}
