namespace pelletro
{
    using System;

    internal static partial class jagkb
    {
        /// <summary>
        /// When set, the native crypto API counts as unavailable without being probed.
        /// </summary>
        internal static bool ckbbp;

        /// <summary>
        /// Checks that array is not null and holds count items from offset; the exceptions name
        /// the arguments.
        /// </summary>
        internal static void bmjvd<T>(T[] array, string arrayName, int offset, string offsetName, int count, string countName)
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
        internal static void ewozv<T>(T[] array, int offset, int count)
        {
            bmjvd(array, "array", offset, "offset", count, "count");
        }
    }
}
