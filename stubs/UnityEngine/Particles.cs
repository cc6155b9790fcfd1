// Stand-in of the Unity engine: particle systems as placeholders that keep their play state (nothing is emitted).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool m_playing;
        private bool m_paused;
        private float m_startTime;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }

        /// <summary>Playing until stopped, or (not looping) until its duration has passed.</summary>
        public bool isPlaying
        {
            get
            {
                if (m_playing && !loop && Time.time - m_startTime >= duration)
                {
                    m_playing = false;
                }
                return m_playing && !m_paused;
            }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            if (!m_paused)
            {
                m_startTime = Time.time;
            }
            m_playing = true;
            m_paused = false;
            if (withChildren)
            {
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                {
                    if (!ReferenceEquals(ps, this))
                    {
                        ps.Play(false);
                    }
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            m_playing = false;
            m_paused = false;
            if (withChildren)
            {
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                {
                    if (!ReferenceEquals(ps, this))
                    {
                        ps.Stop(false);
                    }
                }
            }
        }

        public void Pause()
        {
            m_paused = m_playing;
        }

        /// <summary>
        /// Empty body: nothing is emitted here, so there is nothing to remove, whereas Unity's
        /// Clear removes the system's live particles.
        /// </summary>
        public void Clear()
        {
        }

        public bool IsAlive()
        {
            // This is the same as isPlaying, so it turns false the moment Stop is called, whereas
            // Unity stays alive while emitted particles remain.
            return isPlaying;
        }
    }
}
