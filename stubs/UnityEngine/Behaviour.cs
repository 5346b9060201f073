// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled and disabled (OnEnable/OnDisable).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                EngineHost.enabledChanged(this);
            }
        }

        internal override bool isEnabled { get { return m_enabled; } }
    }
}
