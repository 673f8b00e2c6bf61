// Stand-in for Unity's UnityEngine (engine not available here): AudioSource; keeps its settings and records what it
// plays (AudioSource.PlayLog) instead of making sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        // Stand-in extras: every clip name played by any source, in order ("(null)" for none); tests may Clear() it.
        public static readonly List<string> PlayLog = new List<string>();

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        bool playing, paused;
        float startTime, pausedAt, oneShotEnd = float.NegativeInfinity;

        public bool isPlaying
        {
            get
            {
                if (paused) return false;
                if (Time.time < oneShotEnd) return true;
                return playing && (loop || (clip != null && Time.time - startTime < clip.length));
            }
        }

        public void Play()
        {
            if (!CanPlay()) return;
            playing = true;
            paused = false;
            startTime = Time.time;
            Record(clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!CanPlay()) return;
            if (clip != null) oneShotEnd = System.Math.Max(oneShotEnd, Time.time + clip.length);
            Record(clip);
        }

        public void Stop() { playing = false; paused = false; oneShotEnd = float.NegativeInfinity; }

        public void Pause()
        {
            if (paused) return;
            paused = true;
            pausedAt = Time.time;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            float shift = Time.time - pausedAt;
            startTime += shift;
            if (!float.IsNegativeInfinity(oneShotEnd)) oneShotEnd += shift;
        }

        // As in Unity, a disabled or inactive source does not play.
        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        void Record(AudioClip c)
        {
            PlayLog.Add(c != null ? c.name : "(null)");
        }
    }
}
