// Stand-in of ShareSDK for Unity (cn.sharesdk.unity3d: sharing to QQ, QZone, WeChat, ...).
// Written from the game's calls only. There is no share platform here: every share answers
// Cancel (nothing shared, no error), one frame later through the ShareSDK component, as the
// SDK's callbacks do.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        QQ,
        QZone,
        WeChat,
        WeChatMoments,
    }

    public enum ResponseState
    {
        Success,
        Fail,
        Cancel,
    }

    /// <summary>Where the share menu's arrow points (iPad).</summary>
    public enum MenuArrowDirection
    {
        Up,
    }

    /// <summary>The answer to a share: state, platform, what was shared, the error, whether it is the last answer.</summary>
    public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

    /// <summary>The SDK's object in the scene; its static calls configure it and share.</summary>
    public class ShareSDK : MonoBehaviour
    {
        static readonly List<System.Action> s_pending = new List<System.Action>();
        static readonly Dictionary<PlatformType, Hashtable> s_configs = new Dictionary<PlatformType, Hashtable>();
        static string s_callbackObjectName;
        static string s_appKey;

        /// <summary>Names the scene object the answers go through.</summary>
        public static void setCallbackObjectName(string objectName)
        {
            s_callbackObjectName = objectName;
        }

        public static void open(string appKey)
        {
            s_appKey = appKey;
        }

        /// <summary>Closes the SDK: answers not yet delivered are dropped.</summary>
        public static void close()
        {
            s_appKey = null;
            s_pending.Clear();
        }

        public static void setPlatformConfig(PlatformType type, Hashtable configInfo)
        {
            s_configs[type] = configInfo;
        }

        /// <summary>Shows the menu of platforms: nobody picks one, the share is cancelled.</summary>
        public static void showShareMenu(PlatformType[] platforms, Hashtable content, int x, int y, MenuArrowDirection direction, ShareResultEvent resultHandler)
        {
            PlatformType type = platforms != null && platforms.Length > 0 ? platforms[0] : default(PlatformType);
            Answer(type, resultHandler);
        }

        /// <summary>Shares to the platform: there is none here, the share is cancelled.</summary>
        public static void shareContent(PlatformType type, Hashtable content, ShareResultEvent resultHandler)
        {
            Answer(type, resultHandler);
        }

        static void Answer(PlatformType type, ShareResultEvent resultHandler)
        {
            if (resultHandler == null)
            {
                return;
            }
            s_pending.Add(() => resultHandler(ResponseState.Cancel, type, null, null, true));
        }

        void Update()
        {
            if (s_pending.Count == 0)
            {
                return;
            }
            System.Action[] now = s_pending.ToArray();
            s_pending.Clear();
            foreach (System.Action a in now)
            {
                a();
            }
        }
    }
}
