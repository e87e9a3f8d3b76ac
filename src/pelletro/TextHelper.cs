namespace pelletro
{
    using System;
    using System.Globalization;
    using System.Text;

    internal static partial class TextHelper
    {
        /// <summary>
        /// Decodes hexadecimal text (two digits a byte).
        /// </summary>
        internal static byte[] HexToBytes(string hex)
        {
            if (hex.Length % 2 != 0)
                throw new FormatException("Hexadecimal text must have an even number of digits.");
            byte[] result = new byte[hex.Length / 2];
            for (int i = 0; i < result.Length; i++)
                result[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            return result;
        }

        /// <summary>
        /// The bytes as lower-case hexadecimal digits, two for each byte.
        /// </summary>
        internal static string BytesToHex(byte[] data)
        {
            StringBuilder text = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
                text.Append(b.ToString("x2"));
            return text.ToString();
        }

        /// <summary>
        /// Index of the last of the separators in the path, or -1 when it has none.
        /// </summary>
        internal static int LastSeparatorIndex(string path, char[] separators)
        {
            return path.LastIndexOfAny(separators);
        }
    }
}
