// Stand-in for Unity's AudioClip, AudioSource and AudioListener (engine not available here): silent playback on the simulated clock.

namespace UnityEngine
{
    public enum AudioRolloffMode { Linear = 1 }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? samples / (float)frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the length figures are kept: the stream flag is ignored and the clip holds no
            // samples, whereas Unity's clip holds sample data that SetData can fill.
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        double startedAt, pausedElapsed;
        bool playing, paused;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }

        double Elapsed { get { return paused ? pausedElapsed : Time.realtime - startedAt; } }
        float ClipLength { get { return clip != null ? clip.length : 0f; } }

        public bool isPlaying
        {
            get { return playing && !paused && (loop || Elapsed < ClipLength); }
        }

        // Play on a paused source resumes it, as in Unity.
        public void Play()
        {
            if (clip == null) return;
            if (playing && paused) UnPause();
            else { playing = true; paused = false; startedAt = Time.realtime; }
        }
        public void Stop() { playing = false; paused = false; }
        public void Pause()
        {
            if (!playing || paused) return;
            pausedElapsed = Time.realtime - startedAt;
            paused = true;
        }
        public void UnPause()
        {
            if (!paused) return;
            startedAt = Time.realtime - pausedElapsed;
            paused = false;
        }
    }

    public sealed class AudioListener : Behaviour { }
}
