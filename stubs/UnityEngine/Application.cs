// Stand-in of the Unity engine: Application, platform, Screen, device and quality settings, Handheld, Gizmos.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    /// <summary>The running application. Its folders lie under "run/" in the current directory.</summary>
    public sealed class Application
    {
        internal static bool s_quitRequested;

        /// <summary>WindowsEditor: the game then skips its mobile-only paths (web view notice board, Android back key to the SDK).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>True once Quit was called; the host decides to stop.</summary>
        public static bool quitRequested
        {
            get { return s_quitRequested; }
        }

        private static string RunFolder(string sub)
        {
            string path = Path.Combine(Directory.GetCurrentDirectory(), "run", sub);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath
        {
            get { return RunFolder("persistent"); }
        }

        public static string temporaryCachePath
        {
            get { return RunFolder("cache"); }
        }

        public static string dataPath
        {
            get { return RunFolder("data"); }
        }

        public static string streamingAssetsPath
        {
            get { return RunFolder("streaming"); }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            s_quitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    /// <summary>The screen size in pixels (the host may set it).</summary>
    public sealed class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class SystemInfo
    {
        public static string deviceModel
        {
            get { return "Desktop"; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return "00000000000000000000000000000000"; }
        }
    }

    public sealed class QualitySettings
    {
        private static int s_level = 2;

        public static int vSyncCount { get; set; } = 1;

        public static int GetQualityLevel()
        {
            return s_level;
        }

        public static void SetQualityLevel(int index)
        {
            s_level = index;
        }
    }

    public sealed class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3
    }

    public enum FullScreenMovieScalingMode
    {
        None = 0,
        AspectFit = 1,
        AspectFill = 2,
        Fill = 3
    }

    /// <summary>Hand-held device calls: logged, nothing plays or vibrates.</summary>
    public sealed class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path);
            return true;
        }

        public static void Vibrate()
        {
        }
    }

    /// <summary>Editor drawing aids: nothing is drawn.</summary>
    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }
    }
}
