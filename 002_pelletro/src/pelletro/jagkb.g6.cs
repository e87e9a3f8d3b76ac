namespace pelletro
{
    using System.Globalization;

    internal static partial class jagkb
    {
        /// <summary>
        /// Reads a whole number written with the invariant culture; false when the text is not one.
        /// </summary>
        internal static bool uspea(string s, out int result)
        {
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Swaps the two values.
        /// </summary>
        internal static void nhumu<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }
    }
}
