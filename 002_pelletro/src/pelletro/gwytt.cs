namespace pelletro
{
    using System.IO;

    /// <summary>
    /// File access helpers of the library.
    /// </summary>
    internal static partial class gwytt
    {
        internal static FileStream jvxya(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return new FileStream(path, mode, access, share);
        }
    }
}
