// Stand-in for the Unity engine (not Unity's code): ColorUtility.
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        // #RGB, #RRGGBB, #RGBA, #RRGGBBAA (alpha FF when absent), or a named colour; false otherwise.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            if (string.IsNullOrEmpty(htmlString)) return false;
            string s = htmlString.Trim().ToLowerInvariant();
            if (s[0] != '#')
            {
                s = s switch
                {
                    "red" => "#ff0000", "cyan" => "#00ffff", "blue" => "#0000ff", "darkblue" => "#0000a0",
                    "lightblue" => "#add8e6", "purple" => "#800080", "yellow" => "#ffff00", "lime" => "#00ff00",
                    "fuchsia" => "#ff00ff", "white" => "#ffffff", "silver" => "#c0c0c0", "grey" => "#808080",
                    "black" => "#000000", "orange" => "#ffa500", "brown" => "#a52a2a", "maroon" => "#800000",
                    "green" => "#008000", "olive" => "#808000", "navy" => "#000080", "teal" => "#008080",
                    "aqua" => "#00ffff", "magenta" => "#ff00ff",
                    _ => null
                };
                if (s == null) return false;
            }
            string h = s.Substring(1);
            if (h.Length == 3 || h.Length == 4)
            {
                var sb = new System.Text.StringBuilder();
                foreach (char c in h) sb.Append(c).Append(c);
                h = sb.ToString();
            }
            if (h.Length == 6) h += "ff";
            if (h.Length != 8) return false;
            if (!uint.TryParse(h, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v)) return false;
            color = new Color(((v >> 24) & 0xff) / 255f, ((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f);
            return true;
        }
    }
}
