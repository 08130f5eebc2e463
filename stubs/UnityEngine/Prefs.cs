// Stand-in for Unity's PlayerPrefs (kept in the file that PLAYERPREFS_FILE names), Debug (console),
// Application.systemLanguage (from LANG), SystemLanguage and KeyCode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Keys and values kept in the file that the environment variable PLAYERPREFS_FILE names, one a line:
    // "i<TAB>key<TAB>123" for an int, "s<TAB>key<TAB>text" for a string; \, tab, CR and LF are escaped.
    // Without the variable the values live in memory only.
    public static class PlayerPrefs
    {
        const string PathVariable = "PLAYERPREFS_FILE";

        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedPath;
        static bool loaded;

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values().TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Write();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values().TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value ?? "";
            Write();
        }

        public static bool HasKey(string key) => Values().ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values().Remove(key))
            {
                Write();
            }
        }

        public static void DeleteAll()
        {
            Values().Clear();
            Write();
        }

        // The values of the current file: read the first time, and again when the variable names another file.
        static Dictionary<string, object> Values()
        {
            string path = Environment.GetEnvironmentVariable(PathVariable);
            if (string.IsNullOrEmpty(path))
            {
                path = null;
            }
            if (loaded && path == loadedPath)
            {
                return values;
            }
            values.Clear();
            loadedPath = path;
            loaded = true;
            if (path != null && File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3)
                    {
                        continue;
                    }
                    string key = Unescape(parts[1]);
                    if (parts[0] == "i" && int.TryParse(parts[2], out int i))
                    {
                        values[key] = i;
                    }
                    else if (parts[0] == "s")
                    {
                        values[key] = Unescape(parts[2]);
                    }
                }
            }
            return values;
        }

        // Writes every value to the file (a temporary file first, so a crash leaves the old one whole).
        static void Write()
        {
            if (loadedPath == null)
            {
                return;
            }
            var sb = new StringBuilder();
            foreach (var pair in values)
            {
                string value = pair.Value is int i ? "i\t" + Escape(pair.Key) + "\t" + i : "s\t" + Escape(pair.Key) + "\t" + Escape((string)pair.Value);
                sb.Append(value).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(loadedPath));
            Directory.CreateDirectory(dir);
            string tmp = loadedPath + ".tmp";
            File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
            File.Move(tmp, loadedPath, true);
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int k = 0; k < s.Length; k++)
            {
                char c = s[k];
                if (c == '\\' && k + 1 < s.Length)
                {
                    k++;
                    c = s[k] switch { 't' => '\t', 'r' => '\r', 'n' => '\n', _ => s[k] };
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    // Log goes to stdout, errors to stderr.
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Application
    {
        // Russian when the LANG setting starts with "ru", else English; read at each call.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                return lang.StartsWith("ru", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Russian : SystemLanguage.English;
            }
        }
    }

    // Unity's numbers for the languages used.
    public enum SystemLanguage
    {
        English = 10,
        Russian = 30,
    }

    // Unity's numbers for the keys used.
    public enum KeyCode
    {
        Escape = 27,
    }
}
