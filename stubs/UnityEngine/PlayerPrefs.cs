// Stand-in for UnityEngine.PlayerPrefs and ColorUtility: preferences kept in a JSON file under Application.persistentDataPath; hex colour parsing and printing.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> _ints;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, int> Ints
        {
            get
            {
                if (_ints == null)
                {
                    _ints = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, int>();
                }
                return _ints;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Ints[key] = value; }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Ints)); }
    }

    public static class ColorUtility
    {
        /// <summary>Reads "#RRGGBB" or "#RRGGBBAA".</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.white;
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') return false;
            string hex = htmlString.Substring(1);
            uint v;
            // Unity also accepts "#RGB", "#RGBA" and colour names such as "red"; this stub returns
            // false for those and leaves color white.
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v)) return false;
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            color = new Color((v >> 24 & 0xFF) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }

        public static string ToHtmlStringRGB(Color color)
        {
            return string.Format("{0:X2}{1:X2}{2:X2}", To255(color.r), To255(color.g), To255(color.b));
        }

        static int To255(float c) { return Mathf.Clamp(Mathf.RoundToInt(c * 255f), 0, 255); }
    }
}
