namespace pelletro
{
    /// <summary>
    /// Text helpers.
    /// </summary>
    internal static partial class StringHelper
    {
        /// <summary>
        /// Returns hexadecimal digits padded with a leading zero to whole bytes.
        /// </summary>
        public static string FormatHex(string hex)
        {
            return hex.Length % 2 == 0 ? hex : "0" + hex;
        }

        /// <summary>
        /// Formats with the invariant culture.
        /// </summary>
        public static string Format(string format, object[] args)
        {
            return TextHelper.Format(format, args);
        }
    }
}
