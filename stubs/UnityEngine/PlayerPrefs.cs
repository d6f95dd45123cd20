// Stand-in for the Unity engine's PlayerPrefs: the game's saved values, kept in a text file (one
// "key<TAB>value" a line) so that they survive a restart of the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, string> values;

        /// <summary>The file the values are kept in; setting it reads them anew from there.</summary>
        public static string filePath
        {
            set { file = value; values = null; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            string[] pair = line.Split('\t');
                            values[pair[0]] = pair[1];
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static int GetInt(string key)
        {
            int value;
            return HasKey(key) && int.TryParse(Values[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static float GetFloat(string key)
        {
            float value;
            return HasKey(key) && float.TryParse(Values[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
        }

        public static string GetString(string key)
        {
            return HasKey(key) ? Values[key] : string.Empty;
        }

        /// <summary>
        /// Only this call writes the file; Unity also saves PlayerPrefs by itself when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(file, lines);
        }
    }
}
