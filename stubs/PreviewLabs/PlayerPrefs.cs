// Replacement for PreviewLabs.PlayerPrefs: integer preferences kept in memory and written to a file under persistentDataPath by Flush.
using System.Collections.Generic;
using System.IO;

namespace PreviewLabs
{
    /// <summary>Preferences in "PlayerPrefs.txt" (one "key=value" per line), loaded on first use.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> sValues;
        private static string sFile;

        private static string FilePath => Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefs.txt");

        /// <summary>The values of the file under the current persistentDataPath.</summary>
        private static Dictionary<string, int> Values
        {
            get
            {
                if (sValues == null || sFile != FilePath)
                {
                    sFile = FilePath;
                    sValues = new Dictionary<string, int>();
                    if (File.Exists(sFile))
                    {
                        foreach (string line in File.ReadAllLines(sFile))
                        {
                            int eq = line.LastIndexOf('=');
                            if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v))
                            {
                                sValues[line.Substring(0, eq)] = v;
                            }
                        }
                    }
                }
                return sValues;
            }
        }

        /// <summary>The value of key, or defaultValue when absent.</summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        /// <summary>Writes every value to the file.</summary>
        public static void Flush()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in Values)
            {
                lines.Add(kv.Key + "=" + kv.Value);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(sFile));
            File.WriteAllLines(sFile, lines);
        }
    }
}
