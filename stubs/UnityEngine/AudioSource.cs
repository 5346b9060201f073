// Stand-in for UnityEngine.AudioSource (Unity engine): plays its clip silently in real time (Time.realtimeSinceStartup):
// isPlaying holds from Play until the clip's length has passed (at the pitch's rate), forever when looping, and while a one-shot lasts.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float m_volume = 1f;
        private bool m_playing;
        private bool m_paused;
        private float m_time;
        private float m_stamp = float.NaN;
        private float m_oneShotEnd = float.NegativeInfinity;

        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        public bool mute;

        public float volume { get { return m_volume; } set { m_volume = Math.Min(Math.Max(value, 0f), 1f); } }

        public bool isPlaying
        {
            get
            {
                advance();
                return (m_playing && !m_paused) || Time.realtimeSinceStartup < m_oneShotEnd;
            }
        }

        // Position in the clip, in seconds.
        public float time
        {
            get { advance(); return m_time; }
            set { advance(); m_time = value; }
        }

        //////////
        // Starts the clip from its beginning, or goes on from where Pause left it.
        public void Play()
        {
            advance();
            if (clip == null)
                return;
            if (!m_paused)
                m_time = 0f;
            m_playing = true;
            m_paused = false;
        }

        //////////
        public void Pause()
        {
            advance();
            if (m_playing)
                m_paused = true;
        }

        //////////
        public void Stop()
        {
            advance();
            m_playing = false;
            m_paused = false;
            m_time = 0f;
            m_oneShotEnd = float.NegativeInfinity;
        }

        //////////
        public void PlayOneShot(AudioClip _clip, float _volumeScale = 1f)
        {
            advance();
            if (_clip == null)
                return;
            float end = Time.realtimeSinceStartup + _clip.length / Math.Max(Math.Abs(pitch), 1e-6f);
            m_oneShotEnd = Math.Max(m_oneShotEnd, end);
        }

        //////////
        private void advance()
        {
            float now = Time.realtimeSinceStartup;
            float dt = float.IsNaN(m_stamp) ? 0f : now - m_stamp;
            m_stamp = now;
            if (dt <= 0f || !m_playing || m_paused || clip == null)
                return;
            m_time += dt * Math.Abs(pitch);
            float length = clip.length;
            if (loop)
            {
                if (length > 0f)
                    m_time %= length;
            }
            else if (m_time >= length)
            {
                m_playing = false;
                m_time = 0f;
            }
        }
    }
}
