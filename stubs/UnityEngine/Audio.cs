// Stand-in of the Unity engine: audio as inert placeholders that keep what is set on them (nothing is heard).
namespace UnityEngine
{
    /// <summary>A blank clip: it lasts no time.</summary>
    public sealed class AudioClip : Object
    {
        public float length
        {
            get { return 0f; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        /// <summary>True from Play (with a clip) until Stop.</summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
