// Stand-in for the Unity engine (not Unity's code): ColorUtility.
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        // #RRGGBB or #RRGGBBAA (alpha FF when absent); false otherwise.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') return false;
            string h = htmlString.Substring(1);
            if (h.Length == 6) h += "ff";
            if (h.Length != 8) return false;
            if (!uint.TryParse(h, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v)) return false;
            color = new Color(((v >> 24) & 0xff) / 255f, ((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f);
            return true;
        }
    }
}
