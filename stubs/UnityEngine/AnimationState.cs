// Stand-in for UnityEngine.AnimationState (Unity engine): the playing state of one clip on an Animation: time, speed, wrap mode, layer, weight and whether it plays. Reading or writing it first brings its Animation up to the current time.
using System;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal Animation m_animation;
        internal string m_queuedFrom;
        internal bool m_enabled;
        internal float m_time;
        internal float m_weight;
        internal float m_fadeOut = -1f;
        internal float m_fadeLength;
        private AnimationClip m_clip;
        private string m_name;
        private float m_speed = 1f;
        private WrapMode m_wrapMode;
        private int m_layer;

        internal AnimationState(Animation _animation, AnimationClip _clip, string _name)
        {
            m_animation = _animation;
            m_clip = _clip;
            m_name = _name;
            m_wrapMode = _clip != null ? _clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get { return m_clip; } }
        public string name { get { return m_name; } }
        public float length { get { return m_clip != null ? m_clip.length : 0f; } }

        public float time
        {
            get { m_animation.advance(); return m_time; }
            set { m_animation.advance(); m_time = value; }
        }

        public float normalizedTime
        {
            get { m_animation.advance(); return length > 0f ? m_time / length : 0f; }
            set { m_animation.advance(); m_time = value * length; }
        }

        public float speed
        {
            get { m_animation.advance(); return m_speed; }
            set { m_animation.advance(); m_speed = value; }
        }

        public WrapMode wrapMode
        {
            get { m_animation.advance(); return m_wrapMode; }
            set { m_animation.advance(); m_wrapMode = value; }
        }

        public int layer
        {
            get { return m_layer; }
            set { m_animation.advance(); m_layer = value; }
        }

        public bool enabled
        {
            get { m_animation.advance(); return m_enabled; }
            set
            {
                m_animation.advance();
                m_enabled = value;
                if (value)
                    m_fadeOut = -1f;
            }
        }

        public float weight
        {
            get { m_animation.advance(); return m_weight; }
            set { m_animation.advance(); m_weight = value; }
        }

        //////////
        internal void setClip(AnimationClip _clip)
        {
            m_clip = _clip;
            m_wrapMode = _clip != null ? _clip.wrapMode : WrapMode.Default;
        }

        //////////
        internal AnimationState cloneForQueue()
        {
            AnimationState clone = copyFor(m_animation);
            clone.m_name = m_name + " - Queued Clone";
            clone.m_queuedFrom = m_name;
            clone.m_enabled = false;
            clone.m_time = 0f;
            clone.m_fadeOut = -1f;
            return clone;
        }

        //////////
        internal AnimationState copyFor(Animation _animation)
        {
            AnimationState copy = (AnimationState)MemberwiseClone();
            copy.m_animation = _animation;
            return copy;
        }

        //////////
        // Moves a playing state on by _dt seconds. Returns the seconds left over when it stopped
        // during them (end of a clip played once, or end of a fade out), otherwise -1.
        internal float step(float _dt)
        {
            if (!m_enabled)
                return -1f;
            if (m_fadeOut >= 0f)
            {
                m_fadeOut -= _dt;
                m_weight = m_fadeLength > 0f ? Math.Max(0f, m_fadeOut / m_fadeLength) : 0f;
                if (m_fadeOut <= 0f)
                {
                    float over = -m_fadeOut;
                    m_animation.stopState(this);
                    return over;
                }
            }
            m_time += _dt * m_speed;
            float len = length;
            switch (m_wrapMode)
            {
                case WrapMode.Loop:
                case WrapMode.PingPong:
                    return -1f;
                case WrapMode.ClampForever:
                    m_time = Math.Min(Math.Max(m_time, 0f), len);
                    return -1f;
                // WrapMode.Default is played once here, while in Unity it takes the wrap mode set
                // on the Animation component.
                default:
                    // Played once: at the end (or back at the start when reversed) it stops and rewinds.
                    float leftover = -1f;
                    if (m_speed > 0f && m_time >= len)
                        leftover = (m_time - len) / m_speed;
                    else if (m_speed < 0f && m_time <= 0f)
                        leftover = m_time / m_speed;
                    if (leftover >= 0f)
                        m_animation.stopState(this);
                    return leftover;
            }
        }
    }
}
