// Stand-in of the Unity player: starts the start scene and takes the user's touches as typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Commands, one a line: click &lt;object path&gt;, type &lt;object path&gt; &lt;text&gt;, tap &lt;object path&gt;, account &lt;session&gt;, frames &lt;n&gt;, shake, screen, quit.
    /// An object path runs from the scene root, e.g. UIRoot/CommonUI/loginpanel/login; "name#2" is the
    /// second child of that name (list rows and bag cells share their names).
    /// </summary>
    public static class Program
    {
        /// <summary>Frames run after a click or a typing, so the game answers the touch.</summary>
        public const int FramesAfterTouch = 3;

        public static int Main(string[] args)
        {
            StartScene.Build();
            RunFrames(1);
            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                {
                    break;
                }
                Console.Write(Execute(line));
            }
            return 0;
        }

        /// <summary>Runs one command and gives back what it prints.</summary>
        public static string Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return string.Empty;
            }
            switch (parts[0])
            {
                case "frames":
                    int n;
                    if (parts.Length < 2 || !int.TryParse(parts[1], out n) || n < 0)
                    {
                        return "usage: frames <n>\n";
                    }
                    RunFrames(n);
                    return string.Empty;
                case "screen":
                    return Screen();
                case "shake":
                    // The device shaken: the accelerometer jumps for one frame.
                    Input.SetAcceleration(new Vector3(0, 3, 0));
                    RunFrames(1);
                    Input.SetAcceleration(Vector3.zero);
                    RunFrames(FramesAfterTouch);
                    return string.Empty;
                case "click":
                case "type":
                    if (parts.Length < 2)
                    {
                        return "usage: click <object path> | type <object path> <text>\n";
                    }
                    // A click's path is the rest of the line: object names may hold spaces.
                    string path = parts[0] == "click" ? line.Trim().Substring(5).Trim() : parts[1];
                    GameObject go = Find(path);
                    bool done = parts[0] == "click" ? UICamera.Click(go) : UICamera.Type(go, parts.Length > 2 ? parts[2] : string.Empty);
                    if (!done)
                    {
                        return "no touchable object at " + path + "\n";
                    }
                    RunFrames(FramesAfterTouch);
                    return string.Empty;
                case "hold":
                    // A hold-to-act button: the finger stays down for n frames, then lifts.
                    int held;
                    if (parts.Length < 3 || !int.TryParse(parts[1], out held) || held < 0)
                    {
                        return "usage: hold <frames> <object path>\n";
                    }
                    GameObject button = Find(parts[2]);
                    if (!UICamera.Press(button, true))
                    {
                        return "no touchable object at " + parts[2] + "\n";
                    }
                    RunFrames(held);
                    UICamera.Press(button, false);
                    RunFrames(FramesAfterTouch);
                    return string.Empty;
                case "account":
                    // The platform's account check of a session (the sign-in SDK's login gives it).
                    return parts.Length < 2 ? "usage: account <session>\n" : CheckAccount(parts[1]);
                case "tap":
                    // A role's object bears its name, which may hold spaces.
                    return parts.Length < 2 ? "usage: tap <object path>\n" : Tap(parts.Length > 2 ? parts[1] + " " + parts[2] : parts[1]);
                default:
                    return "unknown command: " + parts[0] + "\n";
            }
        }

        /// <summary>Posts the session to the sign-in service through UC.AccessProxy and prints its JsonResponse.</summary>
        static string CheckAccount(string session)
        {
            string reply = new UC.AccessProxy().doPost("account.verifySession", new SortedDictionary<string, string> { { "sid", session } });
            if (reply == "false")
            {
                return "account check: no answer\n";
            }
            UC.JsonResponse response = LitJson.JsonMapper.ToObject<UC.JsonResponse>(reply);
            return string.Format("account check: state {0} {1}{2}\n", response.state.code, response.state.msg,
                response.data != null ? ", account " + response.data.accountId : string.Empty);
        }

        /// <summary>A finger on a scene object: the mouse button goes down for one frame at the screen point of its collider (else its position) seen by the main camera.</summary>
        static string Tap(string path)
        {
            GameObject go = Find(path);
            Camera camera = Camera.main;
            if (go == null || camera == null)
            {
                return "no scene object at " + path + "\n";
            }
            Collider collider = go.GetComponentInChildren<Collider>();
            Vector3 point = camera.WorldToScreenPoint(collider != null ? collider.bounds.center : go.transform.position);
            if (point.z <= 0f)
            {
                return "not in view: " + path + "\n";
            }
            Input.SetMousePosition(point);
            Input.SetMouseButton(0, true);
            RunFrames(1);
            Input.SetMouseButton(0, false);
            RunFrames(FramesAfterTouch);
            return string.Empty;
        }

        static GameObject Find(string path)
        {
            if (!path.Contains("#"))
            {
                return GameObject.Find(path);
            }
            string[] names = path.Split('/');
            GameObject go = GameObject.Find(names[0]);
            for (int i = 1; i < names.Length && go != null; i++)
            {
                string[] nameAndIndex = names[i].Split('#');
                int wanted = nameAndIndex.Length > 1 ? int.Parse(nameAndIndex[1]) : 1;
                Transform found = null;
                foreach (Transform child in go.transform)
                {
                    if (child.name == nameAndIndex[0] && --wanted == 0)
                    {
                        found = child;
                        break;
                    }
                }
                go = found != null ? found.gameObject : null;
            }
            return go;
        }

        /// <summary>Runs frames at the game's frame rate (Application.targetFrameRate), so replies from the network come in between them.</summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Stopwatch watch = Stopwatch.StartNew();
                PlayerLoopHost.RunFrame();
                int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
                int left = 1000 / rate - (int)watch.ElapsedMilliseconds;
                if (left > 0)
                {
                    Thread.Sleep(left);
                }
            }
        }

        /// <summary>Each active object that shows text (UILabel, UIInput) or a bar's fill (UISlider, e.g. a role's HP bar), with its path and text; one a line.</summary>
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            foreach (MonoBehaviour c in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                // An input's text shows through its label when it has one.
                string text = c is UILabel label ? label.text : c is UIInput input && input.label == null ? input.text
                    : c is UISlider slider ? slider.sliderValue.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : null;
                if (string.IsNullOrEmpty(text) || !c.enabled || !c.gameObject.activeInHierarchy)
                {
                    continue;
                }
                sb.Append(PathOf(c.transform)).Append(": ").Append(text.Replace("\n", "\\n")).Append('\n');
            }
            return sb.ToString();
        }

        public static string PathOf(Transform t)
        {
            List<string> names = new List<string>();
            for (; t != null; t = t.parent)
            {
                names.Insert(0, t.name);
            }
            return string.Join("/", names);
        }
    }
}
