// Stand-in for UnityEngine.Animation (Unity engine): legacy clip player. Its states' times follow Time.time while
// the component is enabled on an active object (brought up to date whenever it or a state is used): a clip played
// once stops and rewinds at its end, loops keep going, queued clips start when the others have stopped.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> m_states = new List<AnimationState>();
        private List<AnimationState> m_queue = new List<AnimationState>();
        private AnimationClip m_clip;
        private float m_stamp = float.NaN;

        // The default clip, also added to the clips when set.
        public AnimationClip clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                if (value != null && find(value.name) == null)
                    AddClip(value, value.name);
            }
        }

        public AnimationState this[string _name] { get { advance(); return find(_name); } }

        public bool isPlaying
        {
            get
            {
                advance();
                return ownStates().Exists(_s => _s.m_enabled);
            }
        }

        //////////
        public bool IsPlaying(string _name)
        {
            advance();
            return ownStates().Exists(_s => _s.m_enabled && (_s.name == _name || _s.m_queuedFrom == _name));
        }

        //////////
        public void AddClip(AnimationClip _clip, string _newName)
        {
            advance();
            AnimationState state = find(_newName);
            if (state != null)
                state.setClip(_clip);
            else
                ownStates().Add(new AnimationState(this, _clip, _newName));
        }

        //////////
        public int GetClipCount()
        {
            return ownStates().FindAll(_s => _s.m_queuedFrom == null).Count;
        }

        //////////
        public bool Play()
        {
            return m_clip != null && Play(m_clip.name);
        }

        //////////
        // Plays from the state's current time; the other states of its layer (or all, for StopAll) stop.
        public bool Play(string _animation, PlayMode _mode = PlayMode.StopSameLayer)
        {
            advance();
            AnimationState state = findOrWarn(_animation);
            if (state == null)
                return false;
            startState(state, _mode);
            return true;
        }

        //////////
        // Like Play, but the stopped states fade their weight out over _fadeLength seconds first.
        public void CrossFade(string _animation, float _fadeLength = 0.3f, PlayMode _mode = PlayMode.StopSameLayer)
        {
            advance();
            AnimationState state = findOrWarn(_animation);
            if (state == null)
                return;
            foreach (AnimationState other in ownStates().ToArray())
            {
                if (other == state || !other.m_enabled || (_mode != PlayMode.StopAll && other.layer != state.layer))
                    continue;
                if (_fadeLength <= 0f)
                    stopState(other);
                else if (other.m_fadeOut < 0f)
                {
                    other.m_fadeOut = _fadeLength;
                    other.m_fadeLength = _fadeLength;
                }
            }
            state.m_enabled = true;
            state.m_weight = 1f;
            state.m_fadeOut = -1f;
        }

        //////////
        // Plays a copy of the state, at once (PlayNow) or when every other state has stopped (CompleteOthers).
        public AnimationState PlayQueued(string _animation, QueueMode _queue = QueueMode.CompleteOthers, PlayMode _mode = PlayMode.StopSameLayer)
        {
            advance();
            AnimationState state = findOrWarn(_animation);
            if (state == null)
                return null;
            AnimationState clone = state.cloneForQueue();
            ownStates().Add(clone);
            if (_queue == QueueMode.PlayNow || !ownStates().Exists(_s => _s.m_enabled))
                startState(clone, _mode);
            else
                m_queue.Add(clone);
            return clone;
        }

        //////////
        public void Stop()
        {
            advance();
            m_queue.Clear();
            foreach (AnimationState state in ownStates().ToArray())
                stopState(state);
        }

        //////////
        public void Stop(string _name)
        {
            advance();
            foreach (AnimationState state in ownStates().ToArray())
            {
                if (state.name == _name || state.m_queuedFrom == _name)
                    stopState(state);
            }
        }

        //////////
        public void Rewind()
        {
            advance();
            foreach (AnimationState state in ownStates())
                state.m_time = 0f;
        }

        //////////
        public void Rewind(string _name)
        {
            advance();
            AnimationState state = find(_name);
            if (state != null)
                state.m_time = 0f;
        }

        //////////
        // Brings every state to the current time; there is no pose to apply here.
        public void Sample()
        {
            advance();
        }

        //////////
        public IEnumerator GetEnumerator()
        {
            advance();
            return ownStates().ToArray().GetEnumerator();
        }

        //////////
        // A copy made by Object.Instantiate gets its own states, at the values the original's had.
        private List<AnimationState> ownStates()
        {
            if (m_states.Count > 0 && m_states[0].m_animation != this)
            {
                List<AnimationState> copies = new List<AnimationState>();
                List<AnimationState> queue = new List<AnimationState>();
                foreach (AnimationState state in m_states)
                {
                    AnimationState copy = state.copyFor(this);
                    copies.Add(copy);
                    if (m_queue.Contains(state))
                        queue.Add(copy);
                }
                m_states = copies;
                m_queue = queue;
            }
            return m_states;
        }

        //////////
        private AnimationState find(string _name)
        {
            return ownStates().Find(_s => _s.name == _name);
        }

        //////////
        private AnimationState findOrWarn(string _name)
        {
            AnimationState state = find(_name);
            if (state == null)
                Debug.LogWarning("The animation state " + _name + " could not be played because it couldn't be found!");
            return state;
        }

        //////////
        private void startState(AnimationState _state, PlayMode _mode)
        {
            foreach (AnimationState other in ownStates().ToArray())
            {
                if (other != _state && (_mode == PlayMode.StopAll || other.layer == _state.layer))
                    stopState(other);
            }
            _state.m_enabled = true;
            _state.m_weight = 1f;
            _state.m_fadeOut = -1f;
        }

        //////////
        // Stopping rewinds; a queued copy is dropped once it stops.
        internal void stopState(AnimationState _state)
        {
            _state.m_enabled = false;
            _state.m_time = 0f;
            _state.m_fadeOut = -1f;
            if (_state.m_queuedFrom != null)
            {
                m_states.Remove(_state);
                m_queue.Remove(_state);
            }
        }

        //////////
        // Moves the playing states on by the time since the last call, if the component plays at all.
        internal void advance()
        {
            float now = Time.time;
            float dt = float.IsNaN(m_stamp) ? 0f : now - m_stamp;
            m_stamp = now;
            List<AnimationState> states = ownStates();
            if (dt <= 0f || !enabled || !gameObject.activeInHierarchy)
                return;
            float leftover = -1f;
            foreach (AnimationState state in states.ToArray())
            {
                float over = state.step(dt);
                if (over >= 0f && (leftover < 0f || over < leftover))
                    leftover = over;
            }
            while (m_queue.Count > 0 && !states.Exists(_s => _s.m_enabled))
            {
                AnimationState next = m_queue[0];
                m_queue.RemoveAt(0);
                startState(next, PlayMode.StopSameLayer);
                leftover = leftover > 0f ? next.step(leftover) : -1f;
            }
        }
    }
}
