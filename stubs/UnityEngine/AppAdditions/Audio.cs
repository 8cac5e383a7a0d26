// Stand-in for UnityEngine.AudioSource (the Unity engine is not available here): no sound is output; a played clip counts as
// playing for its length (or until stopped when it loops), and one-shots are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class AudioSource : Behaviour
    {
        private bool playing;
        private float startedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public readonly List<AudioClip> PlayedOneShots = new List<AudioClip>();

        public bool isPlaying => playing && clip != null && (loop || Time.time - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip) => PlayedOneShots.Add(clip);
        public void PlayOneShot(AudioClip clip, float volumeScale) => PlayedOneShots.Add(clip);
    }
}
