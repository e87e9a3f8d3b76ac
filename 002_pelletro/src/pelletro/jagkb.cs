namespace pelletro
{
    using System;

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
    }
}
