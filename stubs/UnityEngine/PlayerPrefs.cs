// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available here): key/value pairs read from
// playerprefs.txt inside the data folder (Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.DataDir, "playerprefs.txt"); } }

        internal static void Reset() { values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                string path = FilePath;
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Unescape(p[0]);
                        switch (p[1])
                        {
                            case "i": values[key] = int.Parse(p[2], CultureInfo.InvariantCulture); break;
                            case "f": values[key] = float.Parse(p[2], CultureInfo.InvariantCulture); break;
                            default: values[key] = Unescape(p[2]); break;
                        }
                    }
                }
                return values;
            }
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
    }
}
