using System;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Runs the typed lines: `click path` (NGUI's press, release and click on the object at that
    /// hierarchy path), `drag path dx dy seconds` (a finger held on it and moved), `wait seconds`
    /// (frames of 1/30 s), `show [path]` (the active objects under the path with their label texts and
    /// slider values, and the world position of the shown object when it is outside UI Root; an
    /// inactive one takes one line) and
    /// `quit`. A path part may end in #N for the N-th child of that name. Each command returns what it prints.
    /// </summary>
    public static class Shell
    {
        public const float FrameTime = 1f / 30f;

        public static string Run(string line)
        {
            line = line.Trim();
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "click":
                    GameObject go = Resolve(arg);
                    if (go == null || !go.activeInHierarchy)
                    {
                        return "no active object at " + arg + "\n";
                    }
                    go.SendMessage("OnPress", true);
                    go.SendMessage("OnPress", false);
                    go.SendMessage("OnClick");
                    EngineLoop.RunFrame(FrameTime);
                    return string.Empty;
                case "drag":
                    return Drag(arg);
                case "wait":
                    Wait(Number(arg));
                    return string.Empty;
                case "show":
                    return Show(arg);
                case "quit":
                    Quit();
                    return string.Empty;
                case "":
                    return string.Empty;
                default:
                    return "unknown command: " + verb + "\n";
            }
        }

        /// <summary>Runs frames for that many seconds of game time, stopping early on a quit.</summary>
        public static void Wait(float seconds)
        {
            for (float t = 0; t < seconds && !EngineLoop.QuitRequested; t += FrameTime)
            {
                EngineLoop.RunFrame(FrameTime);
            }
        }

        private static bool s_quitSent;

        /// <summary>Sends the quit message once, as Unity does before it closes.</summary>
        public static void Quit()
        {
            if (!s_quitSent)
            {
                s_quitSent = true;
                EngineLoop.SendToAll("OnApplicationQuit");
            }
            EngineLoop.QuitRequested = true;
        }

        /// <summary>`drag path dx dy seconds`: presses the object, puts the finger at its screen point and
        /// moves it by (dx, dy) pixels, holds it for the seconds, then lifts it and releases the press.</summary>
        private static string Drag(string arg)
        {
            // The path may hold spaces; the three numbers are the last words.
            string[] words = arg.Split(' ');
            int n = words.Length;
            string path = string.Join(" ", words, 0, n - 3);
            GameObject go = Resolve(path);
            if (go == null || !go.activeInHierarchy)
            {
                return "no active object at " + path + "\n";
            }
            Vector3 point = ClientRoot.instance.uiCamera.WorldToScreenPoint(go.transform.position);
            go.SendMessage("OnPress", true);
            Input.mousePosition = new Vector3(point.x, point.y, 0f);
            Input.touching = true;
            EngineLoop.RunFrame(FrameTime);
            Input.mousePosition += new Vector3(Number(words[n - 3]), Number(words[n - 2]), 0f);
            Wait(Number(words[n - 1]));
            Input.touching = false;
            go.SendMessage("OnPress", false);
            EngineLoop.RunFrame(FrameTime);
            return string.Empty;
        }

        private static float Number(string text)
        {
            return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The object at a path as GameObject.Find finds it, where a part after the first may end
        /// in #N: the N-th child of that name, counting from 1.</summary>
        private static GameObject Resolve(string path)
        {
            int hash = path.IndexOf('#');
            int slash = hash < 0 ? -1 : path.LastIndexOf('/', hash);
            if (slash < 0)
            {
                return GameObject.Find(path);
            }
            GameObject go = GameObject.Find(path.Substring(0, slash));
            foreach (string part in path.Substring(slash + 1).Split('/'))
            {
                int mark = part.IndexOf('#');
                string name = mark < 0 ? part : part.Substring(0, mark);
                int n = mark < 0 ? 1 : int.Parse(part.Substring(mark + 1));
                Transform found = null;
                for (int i = 0; go != null && i < go.transform.childCount && found == null; i++)
                {
                    Transform child = go.transform.GetChild(i);
                    if (child.name == name && --n == 0)
                    {
                        found = child;
                    }
                }
                go = found == null ? null : found.gameObject;
            }
            return go;
        }

        private static string Show(string path)
        {
            StringBuilder text = new StringBuilder();
            if (path.Length > 0)
            {
                GameObject go = Resolve(path);
                if (go == null)
                {
                    return "no object at " + path + "\n";
                }
                Print(go.transform, 0, text, go.transform.root.name != "UI Root");
                return text.ToString();
            }
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (t.parent == null)
                {
                    Print(t, 0, text, false);
                }
            }
            return text.ToString();
        }

        /// <summary>An inactive object takes one line and hides what is under it; position adds the
        /// object's world position to its line.</summary>
        private static void Print(Transform t, int depth, StringBuilder text, bool position)
        {
            text.Append(' ', depth * 2).Append(t.name);
            if (!t.gameObject.activeSelf)
            {
                text.Append(" (inactive)\n");
                return;
            }
            if (position)
            {
                Vector3 p = t.position;
                text.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "  ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z));
            }
            UILabel label = t.gameObject.GetComponent<UILabel>();
            if (label != null && !string.IsNullOrEmpty(label.text))
            {
                text.Append("  \"").Append(label.text.Replace("\n", "\\n")).Append('"');
            }
            // Looked up without GetComponent, which would add a slider to a placeholder.
            foreach (UISlider slider in t.GetComponentsInChildren<UISlider>(true))
            {
                if (slider.gameObject == t.gameObject)
                {
                    text.Append("  ").Append(slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            text.Append('\n');
            for (int i = 0; i < t.childCount; i++)
            {
                Print(t.GetChild(i), depth + 1, text, false);
            }
        }
    }
}
