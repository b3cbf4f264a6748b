// Stand-in for UnityEngine.AudioClip and UnityEngine.AudioSource (engine stand-in): state only, no sound is made.
using System;

namespace UnityEngine
{
    /// <summary>A sound asset: a name and a length in seconds.</summary>
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        /// <summary>Length in seconds.</summary>
        public float length { get; }
    }

    /// <summary>
    /// Plays clips as state: isPlaying is true from Play until clip.length seconds of game time
    /// have passed (for ever when looping) or Stop. Every play is announced on Played so a run
    /// can show what would be heard.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        private bool playing;
        private float endTime;

        /// <summary>Raised on Play and PlayOneShot with the source and the clip played.</summary>
        public static event Action<AudioSource, AudioClip> Played;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time < endTime); }
        }

        /// <summary>Starts the clip from the beginning.</summary>
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            playing = true;
            endTime = Time.time + clip.length;
            Played?.Invoke(this, clip);
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>Plays a clip over whatever is playing, without changing clip or isPlaying.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                Played?.Invoke(this, clip);
            }
        }
    }
}
