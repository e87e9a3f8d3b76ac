namespace pelletro
{
    using System;
    using System.Globalization;

    internal static partial class chdaf
    {
        /// <summary>
        /// Decodes hexadecimal text (two digits a byte).
        /// </summary>
        internal static byte[] gjdnw(string hex)
        {
            if (hex.Length % 2 != 0)
                throw new FormatException("Hexadecimal text must have an even number of digits.");
            byte[] result = new byte[hex.Length / 2];
            for (int i = 0; i < result.Length; i++)
                result[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            return result;
        }
    }
}
