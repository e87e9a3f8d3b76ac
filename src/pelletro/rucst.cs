namespace pelletro
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Windows file calls the library sets file times with (kernel32).
    /// </summary>
    internal static class rucst
    {
        /// <summary>
        /// A FILETIME: 100-nanosecond intervals since 1601-01-01 UTC, low part first.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct akjov
        {
            public uint low;
            public uint high;
        }

        /// <summary>
        /// The file time of a date; an unspecified kind counts as local time.
        /// </summary>
        internal static akjov rvllv(DateTime date)
        {
            long time = date.ToFileTime();
            akjov result;
            result.low = (uint)time;
            result.high = (uint)(time >> 32);
            return result;
        }

        /// <summary>
        /// True for the null handle and INVALID_HANDLE_VALUE (-1), which CreateFile returns on
        /// failure.
        /// </summary>
        internal static bool zkzqo(IntPtr handle)
        {
            return handle == IntPtr.Zero || handle == new IntPtr(-1);
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool SetFileTime(IntPtr file, akjov[] creationTime, akjov[] lastAccessTime, akjov[] lastWriteTime);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);
    }
}
