// Stand-in for UnityEngine.Video (Unity engine): a VideoPlayer shows nothing; it "plays" its clip for the clip's
// length of game time, then raises loopPointReached.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        // Seconds; data may give it.
        public double length = 1.0;
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        public VideoClip clip;

        private bool playing;
        private float startTime;

        private static readonly List<VideoPlayer> active = new List<VideoPlayer>();

        static VideoPlayer()
        {
            PlayerLoop.onAfterUpdate += Tick;
            PlayerLoop.onReset += () => active.Clear();
        }

        public bool isPlaying { get { return playing; } }

        /// <summary>
        /// The position is worked out from game time since Play, and is 0 when not playing; Unity
        /// reports the time of the frame the player presents.
        /// </summary>
        public double time { get { return playing ? Time.time - startTime : 0.0; } }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            playing = true;
            startTime = Time.time;
            if (!active.Contains(this))
            {
                active.Add(this);
            }
        }

        public void Stop()
        {
            playing = false;
            active.Remove(this);
        }

        // After each frame's Update: end players whose clip has run out.
        private static void Tick()
        {
            foreach (VideoPlayer vp in active.ToArray())
            {
                if (vp == null || !vp.playing || !vp.isActiveAndEnabled || vp.clip == null)
                {
                    if (vp is not null)
                    {
                        vp.playing = false;
                    }
                    active.Remove(vp);
                    continue;
                }
                if (Time.time - vp.startTime >= vp.clip.length)
                {
                    vp.playing = false;
                    active.Remove(vp);
                    if (vp.loopPointReached != null)
                    {
                        vp.loopPointReached(vp);
                    }
                }
            }
        }
    }
}
