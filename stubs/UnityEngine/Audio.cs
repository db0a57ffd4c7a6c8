// Stand-in for the Unity engine: AudioClip and AudioSource; nothing is heard, a playing source advances and ends with its clip.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// channels and stream are ignored, and the clip keeps only a length with no samples; a
        /// Unity clip made by Create holds sample data that SetData can fill.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; }
        public float pitch { get; set; }
        public bool loop { get; set; }
        public float time { get; set; }

        public AudioSource()
        {
            volume = 1f;
            pitch = 1f;
        }

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            if (clip == null || !live)
                return;
            time = 0f;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
            time = 0f;
        }

        internal void Advance(float dt)
        {
            if (!playing)
                return;
            time += dt * pitch;
            if (time < clip.length)
                return;
            if (loop && clip.length > 0f)
                time %= clip.length;
            else if (!loop)
                Stop();
        }

        internal override void OnDisabled()
        {
            Stop();
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            AudioSource s = (AudioSource)source;
            clip = s.clip;
            volume = s.volume;
            pitch = s.pitch;
            loop = s.loop;
        }
    }
}
