using System;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Runs the typed lines: `click path` (NGUI's press, release and click on the object at that
    /// hierarchy path), `wait seconds` (frames of 1/30 s), `show [path]` (the active objects under the
    /// path with their label texts and slider values; an inactive one takes one line) and `quit`. Each command returns what it prints.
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
                    GameObject go = GameObject.Find(arg);
                    if (go == null || !go.activeInHierarchy)
                    {
                        return "no active object at " + arg + "\n";
                    }
                    go.SendMessage("OnPress", true);
                    go.SendMessage("OnPress", false);
                    go.SendMessage("OnClick");
                    EngineLoop.RunFrame(FrameTime);
                    return string.Empty;
                case "wait":
                    Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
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

        private static string Show(string path)
        {
            StringBuilder text = new StringBuilder();
            if (path.Length > 0)
            {
                GameObject go = GameObject.Find(path);
                if (go == null)
                {
                    return "no object at " + path + "\n";
                }
                Print(go.transform, 0, text);
                return text.ToString();
            }
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (t.parent == null)
                {
                    Print(t, 0, text);
                }
            }
            return text.ToString();
        }

        /// <summary>An inactive object takes one line and hides what is under it.</summary>
        private static void Print(Transform t, int depth, StringBuilder text)
        {
            text.Append(' ', depth * 2).Append(t.name);
            if (!t.gameObject.activeSelf)
            {
                text.Append(" (inactive)\n");
                return;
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
                Print(t.GetChild(i), depth + 1, text);
            }
        }
    }
}
