namespace pelletro
{
    using System;

    internal static partial class jagkb
    {
        /// <summary>
        /// The time in UTC; a time of unspecified kind counts as local.
        /// </summary>
        internal static DateTime gpxia(DateTime value)
        {
            return value.Kind == DateTimeKind.Utc ? value : value.ToUniversalTime();
        }

        /// <summary>
        /// True on Windows (desktop and CE), where the root stores are the system's own.
        /// </summary>
        internal static bool cjpct
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT || Environment.OSVersion.Platform == PlatformID.WinCE; }
        }
    }
}
