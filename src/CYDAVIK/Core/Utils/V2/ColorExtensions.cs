using System.Globalization;
using UnityEngine;

namespace CYDAVIK.Core.Utils.V2
{
    public static class ColorExtensions
    {
        /// <summary>
        /// The colour written as "RRGGBBAA" or "RRGGBB" (a leading '#' is allowed); the colour itself
        /// when the text is not such a hex colour.
        /// </summary>
        public static Color FromHex(this Color color, string hex)
        {
            if (string.IsNullOrEmpty(hex))
            {
                return color;
            }

            string digits = hex.Trim().TrimStart('#');
            uint value;
            if ((digits.Length != 6 && digits.Length != 8) || !uint.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                return color;
            }

            if (digits.Length == 6)
            {
                value = (value << 8) | 0xFF;
            }

            return new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
        }
    }
}
