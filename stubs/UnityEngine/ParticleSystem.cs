// Stand-in for UnityEngine.ParticleSystem (Unity engine): holds its settings and counts its particles without drawing them:
// while playing with emission on it emits emissionRate particles a second (for duration seconds unless looping), Emit adds some at
// once, and each lives startLifetime seconds of Time.time; at most maxParticles live at once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Spans of Time.time during which particles were emitted at emissionRate (end is +infinity while still emitting).
        private List<float[]> m_spans = new List<float[]>();
        private List<float[]> m_bursts = new List<float[]>();
        private bool m_playing;
        private float m_playStart;
        private bool m_enableEmission = true;

        public Color startColor = Color.white;
        public float startLifetime = 5f;
        public float emissionRate = 10f;
        public int maxParticles = 1000;
        public float duration = 5f;
        public bool loop = true;

        public bool enableEmission
        {
            get { return m_enableEmission; }
            set
            {
                if (value == m_enableEmission)
                    return;
                m_enableEmission = value;
                if (!value)
                    closeSpans();
                else if (m_playing)
                    openSpan();
            }
        }

        // Playing until stopped; a system that does not loop stops once it has emitted for duration and its particles have died.
        public bool isPlaying
        {
            get { return m_playing && (loop || Time.time < m_playStart + duration || particleCount > 0); }
        }

        public int particleCount
        {
            get
            {
                float now = Time.time;
                float since = now - startLifetime;
                m_spans.RemoveAll(_s => _s[1] <= since);
                m_bursts.RemoveAll(_b => _b[0] <= since);
                double count = 0;
                foreach (float[] span in m_spans)
                    count += emissionRate * Math.Max(0f, Math.Min(span[1], now) - Math.Max(span[0], since));
                foreach (float[] burst in m_bursts)
                    count += burst[1];
                return (int)Math.Min(maxParticles, Math.Floor(count + 1e-4));
            }
        }

        //////////
        public void Play()
        {
            if (m_playing)
                return;
            m_playing = true;
            m_playStart = Time.time;
            if (m_enableEmission)
                openSpan();
        }

        //////////
        // Emission ends; the living particles live out their lifetime.
        public void Stop()
        {
            m_playing = false;
            closeSpans();
        }

        //////////
        public void Clear()
        {
            float now = Time.time;
            m_bursts.Clear();
            m_spans.RemoveAll(_s => _s[1] <= now);
            foreach (float[] span in m_spans)
                span[0] = now;
        }

        //////////
        public void Emit(int _count)
        {
            m_bursts.Add(new float[] { Time.time, _count });
        }

        //////////
        // Starts over and runs _time seconds at once, then holds (not playing) until Play.
        public void Simulate(float _time)
        {
            m_playing = false;
            m_spans.Clear();
            m_bursts.Clear();
            if (_time > 0f && m_enableEmission)
            {
                float now = Time.time;
                float emitted = loop ? _time : Math.Min(_time, duration);
                m_spans.Add(new float[] { now - _time, now - _time + emitted });
            }
        }

        //////////
        private void openSpan()
        {
            float now = Time.time;
            m_spans.Add(new float[] { now, loop ? float.PositiveInfinity : m_playStart + duration });
        }

        //////////
        private void closeSpans()
        {
            float now = Time.time;
            foreach (float[] span in m_spans)
                span[1] = Math.Min(span[1], now);
        }
    }
}
