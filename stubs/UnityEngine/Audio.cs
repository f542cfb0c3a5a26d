// Stand-in for UnityEngine.AudioSource and AudioClip: a source keeps its clip and settings and plays on game
// time. The clips are blank (no art) and last 1 second; a looping source plays until stopped. Nothing is heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal const float Length = 1f;

        internal AudioClip()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        bool m_Playing;
        float m_Time;

        public bool isPlaying { get { return m_Playing; } }

        public void Play()
        {
            if (clip == null) return;
            m_Playing = true;
            m_Time = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
        }

        internal void Step(float dt)
        {
            if (!m_Playing || !enabled) return;
            m_Time += dt;
            if (m_Time >= AudioClip.Length)
            {
                if (loop) m_Time %= AudioClip.Length;
                else Stop();
            }
        }
    }
}
