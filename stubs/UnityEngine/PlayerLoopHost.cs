// Stand-in of the Unity engine: the host side of the player loop (run a frame, reset), for the player stand-in and tests.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>What the Unity player does around the game's scripts: one call runs one frame.</summary>
    public static class PlayerLoopHost
    {
        /// <summary>Unscaled length of a frame in seconds (Time.deltaTime = DeltaTime * Time.timeScale).</summary>
        public static float DeltaTime { get; set; } = 1f / 30f;

        /// <summary>Folder read by Resources.Load.</summary>
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The last exception given to Debug.LogException (where a script's exception inside an engine call is logged, as Unity does).</summary>
        public static Exception LastException { get; set; }

        /// <summary>Runs one frame: Start for new behaviours, the trigger messages, Update, invokes, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void RunFrame()
        {
            Time.Advance(DeltaTime);
            Scene.RunStarts();
            Physics.RunTriggers();
            Scene.CallAll("Update");
            Invokes.Run();
            Coroutines.Run(false);
            Scene.CallAll("LateUpdate");
            Coroutines.Run(true);
            Scene.ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>Runs frames one after the other.</summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Destroys every object and clears the scene, coroutines, invokes, time, input and loaded resources (PlayerPrefs are read again from their file).</summary>
        public static void Reset()
        {
            Coroutines.Clear();
            Invokes.Clear();
            Scene.Clear();
            Resources.ClearCache();
            PlayerPrefs.Unload();
            Input.Reset();
            Time.Reset();
            Application.s_quitRequested = false;
            LastException = null;
        }
    }
}
