// Stand-in for Unity audio (UnityEngine.AudioClip, AudioSource; UnityEngine.Audio.AudioMixer, AudioMixerGroup):
// nothing is heard; a source "plays" its clip for clip.length seconds of game time (Time.time).
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; data may give it.
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        /// <summary>
        /// Pitch is only stored here, so the clip still lasts clip.length seconds of game time.
        /// Unity plays the clip faster or slower by pitch.
        /// </summary>
        public float pitch = 1f;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;

        // The source's own clock: game time that stands still while paused.
        private bool paused;
        private float pausedClock;
        private float clockOffset;
        private bool playing;
        private float playStart;
        private float stoppedTime;
        private readonly List<float> oneShotEnds = new List<float>();

        private float Clock()
        {
            return paused ? pausedClock : Time.time - clockOffset;
        }

        private float Elapsed()
        {
            return Clock() - playStart;
        }

        private bool MainPlaying()
        {
            if (!playing || clip == null)
            {
                return false;
            }
            return loop || Elapsed() < clip.length;
        }

        public bool isPlaying
        {
            get
            {
                if (paused)
                {
                    return false;
                }
                if (MainPlaying())
                {
                    return true;
                }
                float now = Clock();
                oneShotEnds.RemoveAll(end => end <= now);
                return oneShotEnds.Count > 0;
            }
        }

        // Playback position in seconds within the clip.
        public float time
        {
            get
            {
                if (!MainPlaying())
                {
                    return playing ? 0f : stoppedTime;
                }
                float e = Elapsed();
                return loop && clip.length > 0f ? e % clip.length : e;
            }
            set
            {
                if (playing)
                {
                    playStart = Clock() - value;
                }
                else
                {
                    stoppedTime = value;
                }
            }
        }

        public void Play()
        {
            UnPause();
            playing = true;
            playStart = Clock() - stoppedTime;
            stoppedTime = 0f;
        }

        public void Stop()
        {
            UnPause();
            playing = false;
            stoppedTime = 0f;
            oneShotEnds.Clear();
        }

        public void Pause()
        {
            if (!paused)
            {
                pausedClock = Clock();
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                clockOffset = Time.time - pausedClock;
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// volumeScale is ignored here, while Unity scales the one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
            {
                oneShotEnds.Add(Clock() + clip.length);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    // Exposed parameters are only stored; GetFloat is false for one never set.
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// This always returns true, while Unity returns false when the mixer exposes no parameter
        /// by that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
    }
}
