namespace pelletro
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Platform facts the library code branches on.
    /// </summary>
    internal static partial class jagkb
    {
        /// <summary>
        /// True on the Compact Framework, where the library file is not read for a key.
        /// </summary>
        internal static bool rrgyt
        {
            get { return Environment.OSVersion.Platform == PlatformID.WinCE; }
        }

        /// <summary>
        /// When set, the native crypto API counts as unavailable without being probed.
        /// </summary>
        internal static bool CryptoApiDisabled;

        /// <summary>
        /// Checks that array is not null and holds count items from offset; the exceptions name
        /// the arguments.
        /// </summary>
        internal static void CheckArrayRange<T>(T[] array, string arrayName, int offset, string offsetName, int count, string countName)
        {
            if (array == null)
                throw new ArgumentNullException(arrayName);
            if (offset < 0 || offset > array.Length)
                throw new ArgumentOutOfRangeException(offsetName);
            if (count < 0 || count > array.Length - offset)
                throw new ArgumentOutOfRangeException(countName);
        }

        /// <summary>
        /// The same check with the usual argument names.
        /// </summary>
        internal static void CheckArrayRange<T>(T[] array, int offset, int count)
        {
            CheckArrayRange(array, "array", offset, "offset", count, "count");
        }

        /// <summary>
        /// The time in UTC; a time of unspecified kind counts as local.
        /// </summary>
        internal static DateTime ToUtc(DateTime value)
        {
            return value.Kind == DateTimeKind.Utc ? value : value.ToUniversalTime();
        }

        /// <summary>
        /// True on Windows (desktop and CE), where the root stores are the system's own.
        /// </summary>
        internal static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT || Environment.OSVersion.Platform == PlatformID.WinCE; }
        }

        /// <summary>
        /// Reads a whole number written with the invariant culture; false when the text is not one.
        /// </summary>
        internal static bool TryParseInvariant(string s, out int result)
        {
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Swaps the two values.
        /// </summary>
        internal static void Swap<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }
    }
}
