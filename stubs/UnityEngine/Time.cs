// Stand-in of the Unity engine: Time (advanced by PlayerLoopHost.RunFrame; all of it is game-loop time, not the wall clock).
namespace UnityEngine
{
    public sealed class Time
    {
        private static float s_timeScale = 1f;

        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; private set; }

        /// <summary>Scaled length of this frame: PlayerLoopHost.DeltaTime * timeScale.</summary>
        public static float deltaTime { get; private set; }

        /// <summary>Unscaled seconds since the start.</summary>
        public static float unscaledTime { get; private set; }

        /// <summary>The same as unscaledTime: the frames' own clock.</summary>
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float unscaled)
        {
            frameCount++;
            unscaledTime += unscaled;
            deltaTime = unscaled * s_timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            frameCount = 0;
            s_timeScale = 1f;
        }
    }
}
