// Stand-in for PreviewLabs PlayerPrefs: a key/value store kept in memory and written by Flush to
// "PlayerPrefs.txt" under UnityEngine.Application.persistentDataPath. The file is read on first use
// and read again whenever that path has changed. One entry a line: key, type (int, float, string,
// bool) and value separated by tabs; backslash, tab, CR and LF are escaped as \\ \t \r \n.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
    /// <summary>The saved settings and progress.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string loadedFrom;

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? string.Empty);
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            return Get(key, defaultValue);
        }

        public static void SetBool(string key, bool value)
        {
            Set(key, value);
        }

        public static void Flush()
        {
            Load();
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> entry in values)
            {
                text.Append(Escape(entry.Key)).Append('\t').Append(TypeName(entry.Value)).Append('\t')
                    .Append(Escape(ValueText(entry.Value))).Append('\n');
            }
            Directory.CreateDirectory(loadedFrom);
            string path = Path.Combine(loadedFrom, FileName);
            string temp = path + ".tmp";
            File.WriteAllText(temp, text.ToString(), Encoding.UTF8);
            File.Move(temp, path, true);
        }

        private static T Get<T>(string key, T defaultValue)
        {
            Load();
            object value;
            return values.TryGetValue(key, out value) && value is T typed ? typed : defaultValue;
        }

        private static void Set(string key, object value)
        {
            Load();
            values[key] = value;
        }

        private static void Load()
        {
            string folder = UnityEngine.Application.persistentDataPath;
            // This stub reads the file again whenever persistentDataPath differs from the folder
            // it last read, and it drops any value set but not flushed. PreviewLabs PlayerPrefs
            // instead reads its file once, when the class is first used.
            if (folder == loadedFrom)
            {
                return;
            }
            loadedFrom = folder;
            values.Clear();
            string path = Path.Combine(folder, FileName);
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3)
                {
                    values[Unescape(parts[0])] = Parse(parts[1], Unescape(parts[2]));
                }
            }
        }

        private static string TypeName(object value)
        {
            return value is int ? "int" : value is float ? "float" : value is bool ? "bool" : "string";
        }

        private static string ValueText(object value)
        {
            if (value is float f)
            {
                return f.ToString("R", CultureInfo.InvariantCulture);
            }
            if (value is bool b)
            {
                return b ? "true" : "false";
            }
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object Parse(string type, string text)
        {
            switch (type)
            {
                case "int":
                    return int.Parse(text, CultureInfo.InvariantCulture);
                case "float":
                    return float.Parse(text, CultureInfo.InvariantCulture);
                case "bool":
                    return text == "true";
                default:
                    return text;
            }
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string text)
        {
            StringBuilder result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    char next = text[++i];
                    result.Append(next == 't' ? '\t' : next == 'r' ? '\r' : next == 'n' ? '\n' : next);
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }
    }
}
