// Stand-in for UnityEngine.AudioClip (Unity engine): a named sound of a given number of samples at a frequency; no sound data is held.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int m_samples;
        private int m_channels;
        private int m_frequency;

        private AudioClip()
        {
        }

        public int samples { get { return m_samples; } }
        public int channels { get { return m_channels; } }
        public int frequency { get { return m_frequency; } }
        public float length { get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; } }

        //////////
        public static AudioClip Create(string _name, int _lengthSamples, int _channels, int _frequency, bool _stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = _name;
            clip.m_samples = _lengthSamples;
            clip.m_channels = _channels;
            clip.m_frequency = _frequency;
            return clip;
        }
    }
}
